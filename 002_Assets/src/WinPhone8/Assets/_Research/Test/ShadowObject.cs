/*
 * Keeps a child named Shadow at height 0.01 under this object's x and z each frame, with a fixed
 * rotation that ignores how the object itself turns.
 */
using UnityEngine;

public class ShadowObject : MonoBehaviour
{	
	public Transform shadowTransform;
	private Transform thisTransform;
	
	public void Start()
	{
       thisTransform = gameObject.transform;

        Transform[] children = gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform transform in children)
        {
            if (transform.name == "Shadow")
            {
                shadowTransform = transform;
                break;
            }
        }

	}
	
	public void Update()
	{
		shadowTransform.position = new Vector3(thisTransform.position.x, 0.01f, thisTransform.position.z);
		shadowTransform.rotation = new Quaternion(-0.7f, 0, 0, 0.7f);
	}
}
