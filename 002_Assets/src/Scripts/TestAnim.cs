/*
 * Editor test helper: each flag, once set, cross-fades the Animator into one named slide state on
 * the next frame and is then reset, so each setting fires once.
 */
using UnityEngine;

public class TestAnim : MonoBehaviour
{
    private Animator    animator;

    public bool anim_bent_to_brush = false;
    public bool anim_donw = false;
    public bool anim_bent_to_straight = false;
    public bool anim_up = false;

    private void Awake() {
        animator = gameObject.GetComponent<Animator>();
    }
    private void Update()
    {
	    // Without an Animator on this object every flag is ignored and stays set.
	    if (animator == null) { return; }
        if (anim_bent_to_brush)
        {
            anim_bent_to_brush = false;
            // The 0.3 is a transition length measured as a fraction of the state's duration, not
            // in seconds.
            animator.CrossFade("slide_bent_to_brush", 0.3f);
        }
        if (anim_bent_to_straight)
        {
            anim_bent_to_straight = false;
            animator.CrossFade("slide_bent_to_straight", 0.3f);
        }
        if (anim_donw)
        {
            anim_donw = false;
            animator.CrossFade("slide_brush", 0.3f);
            Debug.Log("down, is transition: " + animator.IsInTransition(0));
        }
        if (anim_up)
        {
            anim_up = false;
            animator.CrossFade("slide_straight", 0.3f);
        }

    }
}
