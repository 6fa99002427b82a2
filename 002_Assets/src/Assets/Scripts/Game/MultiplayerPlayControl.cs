/*
 * Holds the on-screen control that sets how fast stone animations play back, as a static
 * singleton. show_infc creates the control from a prefab on first show, and moves the live
 * instance on screen or far off screen. Awake registers the instance in ins and routes every child
 * ButtonDelegate to btn_call. btn_call sets StoneSmothMove.speed_k and passes it to the stone
 * manager. Mode 3 locks the choice until the control is hidden. While mode 3 is on, Update counts
 * down out_tm.
 */
using UnityEngine;

public class MultiplayerPlayControl : MonoBehaviour
{
    public SettingsButtonSwitcher switcher;
    public static MultiplayerPlayControl ins;
    public static bool isVisible = false;

    public static int on_mode = 0; ////0 bavno, 1 быстро, 2 очень быстро, 3 - все сразу

    /// <summary>
    /// Seconds left in the countdown that starts when mode 3 is chosen; Update only lowers it while
    /// on_mode is 3.
    /// </summary>
    public static float out_tm=0;

    public static void show_infc(bool _sw)
    {
        Debug.Log("MultiplayerPlayControl show_infc:" + _sw);

        if (_sw && ins == null) //create
        {
            // The new prefab's Awake sets ins, so the show/hide block below can act on it in the
            // same call.
            GameObject ob = Instantiate(Resources.Load("Prefabs/Settings/MultiplayerReplayControl")) as GameObject;
            ob.transform.parent = GameObject.Find("GameInterface").transform;
            // Reset so that _sw differs from isVisible, which forces the block below to place the
            // new instance on screen.
            isVisible = false;
        }

        if (_sw != isVisible && ins != null) //show/hide
        {
            // Hiding moves the control far outside the view and does not destroy it, so ins stays
            // valid.
            ins.transform.localPosition = _sw ? new Vector3(0.6f, -3.55f, 0) : new Vector3(-555, -555, -555);
            isVisible = _sw;
            // Clear the mode before calling btn_call, otherwise a stored mode 3 would make
            // btn_call return false and keep speed 200.
            if (!isVisible) on_mode = 0;
            ins.switcher.switchToButton(on_mode);
            btn_call(on_mode);
        }
    }

    void Awake()
    {
        ins = this;
        out_tm = 0;
        ButtonDelegate[] buttonDelegateArr = transform.GetComponentsInChildren<ButtonDelegate>();
        for (int i = 0; i < buttonDelegateArr.Length; i++)
        {
            buttonDelegateArr[i].callBack = btn_call;
        }

        switcher.switchToButton(0);
    }

    void OnDestroy()
    {
        ins = null;
    }

    public static bool btn_call(int _bi)
    {
        // Once mode 3 is active, every button is ignored and returns false until show_infc hides
        // the control.
        if (on_mode == 3) return false;

        switch (_bi)
        {
            case 0: StoneSmothMove.speed_k = 1; break;
            case 1: StoneSmothMove.speed_k = 2; break;
            case 2: StoneSmothMove.speed_k = 4; break;
            // A factor of 200 finishes moves almost at once, and both cameras are told to finish
            // their moves too.
            case 3: StoneSmothMove.speed_k = 200; out_tm =1.8f;
                GameManagerScript.instance.mainCameraScript.finish_move();
                GameManagerScript.instance.SKScriptingCamera.finish_move();                
                break;
        }

        GameManagerScript.instance.SManager.SetAnimationVelMode(StoneSmothMove.speed_k);
        // The mode is only recorded while the control is shown, so calls made while hidden change
        // speed without setting the lock.
        if (isVisible) on_mode = _bi;

        return true;
    }


    public void Update()
    {
        if (on_mode == 3 && out_tm > 0)
        {
            out_tm -= Time.deltaTime;
        }
    }
}
