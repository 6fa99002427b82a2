/*
 * Receives Photon RPCs for the network match and works with NetworkLayer, which sends through the
 * static rpcPhotonView set in Start. recieveTurnDataFromOtherPlayer checks the flattened turn
 * arrays and rebuilds StoneSmothMove's timelines and per-stone paths. It then marks the data
 * received and confirms, which stops the sender's resend loop. recieveSynchroImpulse resets the
 * silence timer and returns a waiting game to Normal.
 */
using UnityEngine;

public class RPC_Layer : MonoBehaviour
{
		
	public NetworkLayer networkLayerScript;
	/// <summary>
	/// Assigned in Start; static senders such as startRemoteShoot and NetworkLayer rely on it being
	/// set.
	/// </summary>
	public static PhotonView rpcPhotonView = null;
	public static RPC_Layer scriptInstance;	
	private static GameObject tempStone;

	public static bool isOtherPlayerSyncronized;
	public static bool isThisPlayerSyncronized;

	public static int maxCountOfRecievedViews;
	public static int currentCountOfRecievedViews;
	public static bool isCanRecieveViews;

	void Awake()
	{		
		scriptInstance = this;
	}

	void Start()
	{		
		rpcPhotonView = PhotonView.Get(this);
		networkLayerScript = gameObject.GetComponent<NetworkLayer>();
	}

	/// <summary>
	/// The master client sends to everyone else and any other client sends to the master client.
	/// </summary>
	public static void startRemoteShoot(Vector3 forceVector, float angularForce)
	{
		if (PhotonNetwork.isMasterClient == true)
			rpcPhotonView.RPC("onRemoteShoot", PhotonTargets.Others, Vector3.zero, angularForce);
		else 
			rpcPhotonView.RPC("onRemoteShoot", PhotonTargets.MasterClient, Vector3.zero, angularForce);
	}
	
	//chat message 	
	[RPC] public void showChatMessage(string _msg)
	{
        if (ChatControl.ins != null)
            ChatControl.ins.showChatMessage(_msg);
	}
	
	[RPC] public void onRemoteShoot(Vector3 forceVector, float angularForce)
	{
		networkLayerScript.startShoot(forceVector, angularForce);
	}	
	
	[RPC] public void onRemoteTimeIsUp()
	{
        NetworkLayer.remoteTimeIsUp = true;		        
	}
	
	[RPC] public void recieveTurnDataConfirm()
	{
		NetworkLayer.isNeedReceiveTurnDataConfirm = false;
	}
	
	[RPC] public void recieveTurnDataFromOtherPlayer(short [] stonesSaveSequenceArray, short[] countSavedFrames, short[] startFrames, short[] coordIndex, float[] times, Vector2 [] coords, int[] stonesCollisions, 
		int[] startSweeps, int[] endSweeps, short[] outStates)
	{
		// A repeated delivery is only confirmed, not reapplied, which ends the sender's 3-second
		// resend loop.
		if (NetworkLayer.isTurnDataRecieved)
		{			
			rpcPhotonView.RPC ("recieveTurnDataConfirm", MasterNetwork.otherPlayer);
			return;
		}
		
		// Ignored without a confirm during these phases, so the sender keeps resending until the
		// phase changes.
		if (GameManagerScript.instance.gamePhase == GamePhase.PushStone || GameManagerScript.instance.gamePhase == GamePhase.MovedHog || GameManagerScript.instance.gamePhase == GamePhase.MovedBackLine)		
		{					
			return;
		}				

		// Rejected data is not confirmed either, so it also gets resent.
		if (!isTurnDataConsistent(stonesSaveSequenceArray, startFrames, coordIndex, coords, times, stonesCollisions, startSweeps, endSweeps, outStates))
		{
			return;
		}

		StoneSmothMove.stonesCollisionFrames.Clear();
		StoneSmothMove.sweepsStartFrames.Clear();
		StoneSmothMove.sweepsEndFrames.Clear();
		StoneSmothMove.timeLine.Clear();
		StoneSmothMove.stoneOutStates.Clear();

		for (int collisionIndex = 0; collisionIndex < stonesCollisions.Length; collisionIndex++) 
		{
			StoneSmothMove.stonesCollisionFrames.Add (stonesCollisions[collisionIndex]);
		}

		for (int startSweepsIdnex = 0; startSweepsIdnex < startSweeps.Length; startSweepsIdnex++) 
		{
			StoneSmothMove.sweepsStartFrames.Add (startSweeps[startSweepsIdnex]);
		}

		for (int endSweepIndex = 0; endSweepIndex < endSweeps.Length; endSweepIndex++) 
		{
			StoneSmothMove.sweepsEndFrames.Add (endSweeps[endSweepIndex]);
		}

		// Every local stone becomes non-physical and loses its old path; stones missing from the
		// sequence keep an empty path starting at frame 0. This assumes stonesScript and
		// stonesData list the stones in the same order.
		for (int localStoneIdnex = 0; localStoneIdnex < SceneManagerScript.instance.stonesScript.Count; localStoneIdnex++) 
		{
			SceneManagerScript.instance.stonesScript[localStoneIdnex].SetPhysicalActive(false);
			StoneSmothMove.stonesData[localStoneIdnex].coords.Clear();
			StoneSmothMove.stonesData[localStoneIdnex].startPlayingFrame = 0;
		}

		for (int timeIndex = 0; timeIndex < times.Length; timeIndex++) 
		{
			StoneSmothMove.timeLine.Add (times[timeIndex]);
		}

		//render stones out state
		for (int outStateIndex = 0; outStateIndex < outStates.Length; outStateIndex++) 
		{
			if (outStates[outStateIndex] == 1)
				StoneSmothMove.stoneOutStates.Add(true);
			else
				StoneSmothMove.stoneOutStates.Add(false);
		}
		
		// j is the first sample of the current stone and coordIndex[i] its exclusive end. With
		// offsets [3, 8], the first stone gets samples 0 to 2 and the second gets 3 to 7.
		short j = 0;

		// Height is fixed at 0.1; x and z come from the sent Vector2's x and y.
		Vector3 convertnedV = new Vector3(0, 0.1f ,0);

		for (int i = 0; i < stonesSaveSequenceArray.Length; i++) 
		{
			for (int s = 0; s < StoneSmothMove.stonesData.Count; s++) 
			{
				// Stones are matched by privateID, so both sides must assign ids in the same
				// order.
				if (StoneSmothMove.stonesData[s].privateID == stonesSaveSequenceArray[i])
				{
					StoneSmothMove.stonesData[s].startPlayingFrame = startFrames[i];

					for (int m = j; m < coordIndex[i]; m++) 
					{
						convertnedV.x = coords[m].x;
						convertnedV.z = coords[m].y;
						StoneSmothMove.stonesData[s].coords.Add(convertnedV);
					}

					j = coordIndex[i];

					break;
				}					
			}
		}

		NetworkLayer.isTurnDataRecieved = true;
		TurnPopupWindow.HideTurnMessage ();
		
		//confirm recieving of turn data
		rpcPhotonView.RPC ("recieveTurnDataConfirm", MasterNetwork.otherPlayer);
	}
	
	/// <summary>
	/// Checks that no array is null, that the start and offset arrays cover the sequence, and that
	/// each offset lies within 0 to coords.Length. With 8 coords, an offset of 9 is rejected.
	/// </summary>
	private static bool isTurnDataConsistent(short[] sequence, short[] startFrames, short[] coordIndex, Vector2[] coords, float[] times, int[] stonesCollisions, int[] startSweeps, int[] endSweeps, short[] outStates)
	{
		if (sequence == null || startFrames == null || coordIndex == null || coords == null || times == null || stonesCollisions == null || startSweeps == null || endSweeps == null || outStates == null)
			return false;

		if (startFrames.Length < sequence.Length || coordIndex.Length < sequence.Length)
			return false;

		for (int i = 0; i < sequence.Length; i++)
		{
			if (coordIndex[i] < 0 || coordIndex[i] > coords.Length)
				return false;
		}

		return true;
	}

	/// <summary>
	/// Any impulse resets the silence timer. Only WaitingSynchroImpulse also restores the last
	/// pending shot, while both waiting states return to Normal and clear the error flag.
	/// </summary>
	[RPC] public void recieveSynchroImpulse()
	{			
		if (NetworkLayer.currentNetworkGameStatus == NetworkLayer.NetworkGameStatus.WaitingSynchroImpulse || NetworkLayer.currentNetworkGameStatus == NetworkLayer.NetworkGameStatus.WaitOtherDisconnectedPlayer)
		{
            if (NetworkLayer.currentNetworkGameStatus == NetworkLayer.NetworkGameStatus.WaitingSynchroImpulse)
            {                
                GameManagerScript.instance.shouldCallPerformShoot = GameManagerScript.instance.lastPerformShoot;
                MasterNetwork.isCurrnetStateSyncronized = true;                
            }
            
			NetworkLayer.currentNetworkGameStatus = NetworkLayer.NetworkGameStatus.Normal;				
            
            if (NetworkLayer.isMessageAboutConnectionErrorShowed)
            {                
                NetworkLayer.isMessageAboutConnectionErrorShowed = false;
                NetworkLayer.currentWaitOtherPlayerTimer = NetworkLayer.maxWaitTimeWhileOtherPlayerCanReconect;
            }
		}		

		NetworkLayer.timeAfterLastSycnhroImpulse = 0;
	}
}
