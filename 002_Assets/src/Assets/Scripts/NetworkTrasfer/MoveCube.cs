/*
 * Records one stone's path for network transfer: each savePositionData call appends the current
 * position once the stone has left its last sampled spot, and Start gives every instance a
 * sequential privateID.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveCube : MonoBehaviour 
{    
	public bool isNeedSaveStonePosition = false;	
	public List<Vector3> coords = new List<Vector3>();
	public short startSavingFrame = 0;	
	public short startPlayingFrame = 0;	
	public short privateID = 0;
	public Vector3 lastPosition = new Vector3(0,0,0);
	public Transform stoneTransform = null;
	public Vector3 idlePosition;

	public static short id = 0;
	
	void Start () 
	{
        stoneTransform = transform;
		privateID = id;
		id++;		
	}
	
	public void savePositionData()
	{
		// Movement is judged on x and z only, within 0.0001; once recording starts it continues on
		// every call, even if the stone stops.
		if (Mathf.Abs(stoneTransform.position.x -idlePosition.x) < 0.0001f && Mathf.Abs(stoneTransform.position.z -idlePosition.z) < 0.0001f) 
        {
		}
		else if (isNeedSaveStonePosition == false)
		{
			startSavingFrame = StoneSmothMove.currentSavedFrame;
			isNeedSaveStonePosition = true;
		}

		idlePosition = stoneTransform.position;
        if (isNeedSaveStonePosition == true)
        {
            coords.Add(stoneTransform.position);
        }
	}
}
