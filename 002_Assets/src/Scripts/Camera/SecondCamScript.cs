/*
 * Secondary camera that places itself for each shot phase through the inherited movement calls. It
 * follows the current stone during the push and past the hog line.
 */
using UnityEngine;

public class SecondCamScript : ScriptingCamera 
{

	public void Start()
	{
		followSpeed = 5;
	}

	public override void UpdateGamePhase(GamePhase phase, bool changeCamera, bool onlyTarget)
	{
		// While locked, phase changes are ignored entirely, including the base update.
		if (isLockForGamePhase)
		{
			return;
		}

		base.UpdateGamePhase(phase, changeCamera, onlyTarget);
		float startSpeed = 0.0f;
		if (onlyTarget)
		{
			startSpeed = 1.0f;
		}
		// changeCamera overrides onlyTarget: with both true the start speed is 0, and with only
		// onlyTarget it is 1.
		if (changeCamera)
		{
			startSpeed = 0.0f;
		}

		switch (phase)
		{
		case GamePhase.PrepareFieldForShoot:
			MoveTo(new Vector3(2.375f, 12, 37.4f), new Quaternion(0.7f, 0.0f, 0.0f, 0.7f), 0.0f);			
			break;
		 case GamePhase.StartShowShoot:
			MoveTo(new Vector3(2.375f, 2f, 15.4f), new Quaternion(0.0f, 1, -0.2f, 0.0f), 0);	
			break;
		case GamePhase.PushStone:			
			MoveToObject(manager.currentStone, new Quaternion(0.0f, 1, -0.2f, 0.0f), new Vector3(0.0f, 3.5f, 6.0f), startSpeed, true, onlyTarget);
			break;
		case GamePhase.MovedBackLine:	
			// Stops following at the back line; phases not listed leave the camera as the base
			// update set it.
			Stop();
			break;
		case GamePhase.MovedHog:
			MoveToObject(manager.currentStone, new Quaternion(0.0f, 1, -0.2f, 0.0f), new Vector3(0.0f, 3.5f, 6.0f), startSpeed, true, onlyTarget);					
			break;
		}
	}
}
