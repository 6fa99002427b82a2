/*
 * Spins a loading indicator in eight discrete 45-degree steps, one every 0.075 s.
 */
using UnityEngine;

public class LoadingIndicator : MonoBehaviour {

	Transform indicatorTransform;
	int indicatorState = 0;
	int indicatorMaxStates = 8;
	Vector3 rotateAngle = new Vector3(0, 0, 0);
	float delayBeforeSwitchState = 0.075f;
	float indicatorTimer;

	// Use this for initialization
	void Start () 
	{
		indicatorTransform = gameObject.transform;
		indicatorTimer = delayBeforeSwitchState;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(indicatorTimer > 0.0f)
		{
			indicatorTimer -= Time.deltaTime;
		}
		else
		{
			indicatorState++;

			if(indicatorState >= indicatorMaxStates)
			{
				indicatorState = 0;
			}

			// Step 3 gives (-3 * 360) / 8 = -135 degrees; the state wraps to 0 after 7, so the
			// angles cycle through one full turn.
			rotateAngle.z = (-indicatorState * 360) / indicatorMaxStates;
			
			indicatorTransform.localEulerAngles = rotateAngle;
			indicatorTimer = delayBeforeSwitchState;
		}
	}
}
