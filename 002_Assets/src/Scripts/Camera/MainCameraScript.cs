/*
 * Moves the main gameplay camera through the shot phases, using the inherited MoveTo and
 * MoveToObject to reach fixed poses or to follow a stone. It also toggles two particle objects,
 * which start hidden.
 */
using UnityEngine;

public class MainCameraScript : ScriptingCamera 
{
	public GameObject particle1;
	public GameObject particle2;

	public void Start()
	{
		particle1.SetActive(false);
		particle2.SetActive(false);
	}

	public void ShowParticle()
	{
		particle1.SetActive(true);
		particle2.SetActive(true);
	}

	public void HideParticle() 
	{
		particle1.SetActive(false);
		particle2.SetActive(false);
	}

	public override void UpdateGamePhase(GamePhase phase, bool changeCamera, bool onlyTarget)
	{
		// The turn index is read before the base update runs, and it picks the kinematic stone the
		// camera frames while a shot is shown or pushed.
		int currentPlayer = GameManagerScript.getCurrentTurnOlayerIndex();
		
		base.UpdateGamePhase(phase, changeCamera, onlyTarget);
		
		Vector3 fixedPosition = new Vector3(2.375f, 2f, 0.7f);
		Vector3 fixedPosition2 = new Vector3(3.0f, 3f, 5.5f);
		Vector3 lineCenter = new Vector3(2.3f, 5f, 37.4f);
		Vector3 offset = new Vector3(0.0f, 5f, -1.0f);
		Quaternion frontRot = new Quaternion(0.3f, 0.0f, 0.0f, 1.0f);
		Quaternion frontRotLR = new Quaternion(0.1f, -0.9f, 0.2f, 0.3f);
		Quaternion backRotation = new Quaternion(0.7f, 0f, 0f, 0.7f);
		Quaternion defaultStoneRotation = new Quaternion(0.5f, 0f, 0f, 0.9f);

		switch (phase)
		{
		case GamePhase.PrepareFieldForShoot:
			MoveTo(fixedPosition, frontRot, 1.0f);			
			break;
		case GamePhase.StartShowShoot:
			MoveToObject(manager.SManager.kinematicStone[1*currentPlayer], frontRotLR, fixedPosition2, 0, true, onlyTarget);	
			break;
		case GamePhase.StartPushStone:			
			MoveToObject(manager.SManager.kinematicStone[1*currentPlayer], frontRotLR, fixedPosition2, 0, true, onlyTarget);
			break;
		case GamePhase.MovedHog:
			// MovedHog passes 2.0 here, while ImmediateHog passes 0.1 for the same pose.
			MoveTo(lineCenter, backRotation, 2.0f);
			break;
		case GamePhase.ImmediateHog:
			MoveTo(lineCenter, backRotation, 0.1f);
			break;
		case GamePhase.MovedBackLine:
			// MovedBackLine issues no move, so the camera keeps its last target.
			break;
		default:
			// Every other phase follows the current stone with the fixed offset and a speed
			// argument of 1.
			MoveToObject(manager.currentStone, defaultStoneRotation, offset, 1, true, onlyTarget);
			break;
		}
	}
}
