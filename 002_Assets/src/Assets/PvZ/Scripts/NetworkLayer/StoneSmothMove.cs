/*
 * Records stone motion on the side whose turn it is and replays it smoothly on the other side,
 * using static state shared by every instance. While the push phase is on and stones move, Update
 * snapshots each stone's position and appends the time since the previous snapshot to timeLine.
 * Collision and sweep events are tagged with the snapshot count at the moment they happen.
 * setPushPhase(true) clears these buffers and tells peers by RPC, and setPushPhase(false) passes
 * the turn on to NetworkLayer.sendTurnDataToOtherPlayer. On the waiting side, Update calls
 * updateStonesPositions, which walks coords and timeLine in step and fires tagged events through
 * checkCollisionFrames.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoneSmothMove : MonoBehaviour 
{
	public static PhotonView photonView;

	public static bool isPushPhase = false;

	public static float maxUpdateTime = 0.15f;
	public static float currentDelayTimer = 0.15f;

	public static bool isRemotePushPhaseActive = false;
	public static List<float> serializeUpdateTime = new List<float>();

	public static float startTimer = -1;

	void Start () 
	{
		// Cached in a static so the static methods can send RPCs, so an instance must have run
		// Start before setPushPhase sends anything.
		photonView = PhotonView.Get(this);
	}

	public static void setPushPhase(bool newPhaseState)
	{
		// With no network there is nobody to sync with, so neither the flag nor the buffers
		// change.
		if (PhotonNetwork.offlineMode == true)
		{
			Debug.Log("Photon Network Offline");

			return;
		}

		if (newPhaseState == true)
		{
			isPushPhase = true;

			// Only the player whose turn it is resets recording and notifies peers; the other side
			// just raises isPushPhase so that Update starts playback.
			if (NetworkLayer.isOnTurnSide() == true)
			{
				if (GameManagerScript.instance.gamePhase == GamePhase.PushStone && NetworkLayer.currentNetworkGameStatus == NetworkLayer.NetworkGameStatus.Normal)
				{
					// Recording restarts from an empty state: each stone's physics is switched on
					// and its coords emptied, and the event lists, frame counters, timeLine and
					// startTime are reset so the first new snapshot records a 0.0 interval.
					for (int i = 0; i < stonesData.Count; i++)
					{
						SceneManagerScript.instance.stonesScript[i].SetPhysicalActive(true);

						stonesData[i].coords.Clear();

						stonesData[i].isNeedSaveStonePosition = false;

						stonesCollisionFrames.Clear();
						
						sweepsStartFrames.Clear();
						
						sweepsEndFrames.Clear();
					}

					currentSavedFrame = 0;
					currentPlayingFrame = 0;

					timeLine.Clear();

					saveDelay = 0;

					startTime = -1.0f;
				}

				// Sent whenever this side is on turn, even if the reset above was skipped because
				// the phase or network status differed.
				photonView.RPC("sendToOtherPlayerPushPhaseState", PhotonTargets.Others, true);
			}
		}
		else
		{
			if (NetworkLayer.isOnTurnSide() == true)
			{	
				if (NetworkLayer.currentNetworkGameStatus == NetworkLayer.NetworkGameStatus.Normal)
				{	
					photonView.RPC("sendToOtherPlayerPushPhaseState", PhotonTargets.Others, false);
				}

				// Checked before isPushPhase is cleared below, so repeated calls with false send
				// turn data only once per push phase.
				if (isPushPhase == true)
				{
					NetworkLayer.sendTurnDataToOtherPlayer();
				}
			}

			isPushPhase = false;
		}
	}

	public static short saveDelay = 0;
	public static float maxDelay = 0.075f;

	public static float currentTimer = 0.0f;

	public static float startTime = -1.0f;

	public static short currentSavedFrame = 0;
	public static short currentPlayingFrame = 0;

	public static List<MoveCube> stonesData = new List<MoveCube>();

	public static List<int> stonesCollisionFrames = new List<int>();
	public static List<int> sweepsStartFrames = new List<int>();
	public static List<int> sweepsEndFrames = new List<int>();

	public static List<float> timeLine = new List<float>();

	public static List<bool> stoneOutStates = new List<bool>();

	public static float moveTimer = 0.0f;

	public static Vector3 vectorForRotation = new Vector3(0.0f, 0.0f, 0.0f);

	/// <summary>
	/// Does two independent jobs each frame: recording on the side whose turn it is, and playback
	/// on the other side.
	/// </summary>
	public void Update()
	{
		if (PhotonNetwork.offlineMode == false && isPushPhase == true && NetworkLayer.isOnTurnSide() == true && SceneManagerScript.instance.IsStonesMovigWithoutCheck() == true)
		{	
			// A snapshot is taken when saveDelay is 0; because it is set back to 0 after each
			// snapshot, every qualifying frame records one.
			if (saveDelay == 0)
			{
				for (int i = 0; i < stonesData.Count; i++)
				{
					// The first snapshot of a push also stores each stone's resting position.
					if (currentSavedFrame == 0)
					{
						stonesData[i].idlePosition = stonesData[i].stoneTransform.position;
					}

					stonesData[i].savePositionData();
				}

				// Stores the interval since the previous snapshot. For example, snapshots at
				// Time.time 10.00, 10.02 and 10.05 give timeLine 0, 0.02, 0.03, so timeLine[k] is
				// how long playback takes to reach coords[k].
				if (startTime == -1.0f)
				{
					timeLine.Add(0.0f);
				}
				else
				{
					timeLine.Add(Time.time - startTime);
				}
				
				currentSavedFrame++;
				
				currentTimer = 0.0f;
				
				startTime = Time.time;
				
				saveDelay = 0;
			}
			else
			{
				saveDelay--;
			}
		}

		if (PhotonNetwork.offlineMode == false && NetworkLayer.isOnTurnSide() == false && isPushPhase == true) 
		{
			// Playback advances only in the in-game menu state, so while another menu is shown the
			// remaining coords stay queued.
			if (InterfaceBuilder.currentMenuState == InterfaceBuilder.MenuState.InGame)
			{
				updateStonesPositions();
			}
		}
	}

	[RPC]
	public void sendToOtherPlayerPushPhaseState(bool newState)
	{
		isRemotePushPhaseActive = newState;
	}

	public static float speed_k = 1.0f;

	/// <summary>
	/// Plays queued snapshots back in real time. moveTimer grows by deltaTime times speed_k, and
	/// each stone is interpolated toward its head coordinate over the head interval. Entries are
	/// consumed from the front of coords and timeLine together. A stone whose startPlayingFrame is
	/// later than currentPlayingFrame is not moved and keeps its queue.
	/// </summary>
	public static void updateStonesPositions()
	{
		// Frame 0 snaps stones to their first snapshot and drops the leading 0.0 interval, so
		// playback starts from the recorded position.
		if (currentPlayingFrame == 0)
		{
			for (int i = 0; i < stonesData.Count; i++)
			{
				if (stonesData[i].coords.Count >= 1)
				{
					if (currentPlayingFrame >= stonesData[i].startPlayingFrame)
					{
						stonesData[i].stoneTransform.position = stonesData[i].coords[0];
						
						stonesData[i].lastPosition = stonesData[i].stoneTransform.position;
						
						stonesData[i].coords.RemoveAt(0);
					}
				}
			}
			
			timeLine.RemoveAt(0);
			
			currentPlayingFrame++;
			
			moveTimer = 0.0f;
		}
		else if (timeLine.Count > 0)
		{
			int playerIndex = GameManagerScript.getCurrentTurnOlayerIndex();

			moveTimer += Time.deltaTime * speed_k;

			// Still inside the head interval, so the stone is lerped from its last position toward
			// coords[0]. For example, timeLine[0]=0.04 with moveTimer=0.01 places it a quarter of
			// the way.
			if (moveTimer < timeLine[0])
			{
				for (int i = 0; i < stonesData.Count; i++)
				{
					if (stonesData[i].coords.Count > 0)
					{
						if (currentPlayingFrame >= stonesData[i].startPlayingFrame)
						{
							stonesData[i].stoneTransform.position = Vector3.Lerp(stonesData[i].lastPosition, stonesData[i].coords[0], moveTimer / timeLine[0]);

							// Spin grows with the length of the current step, scaled by
							// angularForce; it is added every frame, so it accumulates.
							vectorForRotation.y = GameManagerScript.instance.angularForce * 0.25f * Vector3.Distance(stonesData[i].lastPosition, stonesData[i].coords[0]);
							
							stonesData[i].stoneTransform.localEulerAngles += vectorForRotation; 
						}
					}
				}

				// Both sweepers follow the last stone in stonesData at fixed offsets, unless they
				// are still walking to it.
				GameManagerScript.instance.firstSweepPosition = stonesData[stonesData.Count - 1].stoneTransform.transform.position + new Vector3(-0.7f, 0.0f, 0.2f);
				GameManagerScript.instance.secondSweepPosition = stonesData[stonesData.Count - 1].stoneTransform.transform.position + new Vector3(0.6f, 0.0f, -0.1f);

				if (GameManagerScript.instance.sweepPhase != SweepPhase.MoveToStone)
				{
					SceneManagerScript.instance.playerFirst[playerIndex].transform.position = GameManagerScript.instance.firstSweepPosition;
					SceneManagerScript.instance.playerSecond[playerIndex].transform.position = GameManagerScript.instance.secondSweepPosition;
				}
			}
			else
			{
				bool wasUpdate = true;

				// moveTimer has passed one or more intervals. Each pass removes the elapsed
				// interval and carries the remainder forward, so a slow frame catches up instead
				// of drifting.
				while (wasUpdate == true)
				{
					moveTimer -= timeLine[0];

					// On the last interval, stones snap to their final coordinate, the recorded
					// out states are applied, and playback ends; once timeLine is empty, later
					// calls do nothing.
					if (timeLine.Count == 1)
					{
						wasUpdate = false;

						for (int i = 0; i < stonesData.Count; i++)
						{
							if (currentPlayingFrame >= stonesData[i].startPlayingFrame)
							{
								if (stonesData[i].coords.Count > 0)
								{
									stonesData[i].stoneTransform.position = stonesData[i].coords[0];

									stonesData[i].lastPosition = stonesData[i].coords[0];

									stonesData[i].coords.RemoveAt(0);
								}
							}

							SceneManagerScript.instance.stonesScript[i].isOut = stoneOutStates[i];
						}

						currentPlayingFrame++;

						checkCollisionFrames(currentPlayingFrame);

						timeLine.RemoveAt(0);
					}
					else if (timeLine.Count > 1 && moveTimer < timeLine[1])
					{
						wasUpdate = false;

						for (int i = 0; i < stonesData.Count; i++)
						{
							if (stonesData[i].coords.Count > 1)
							{
								if (currentPlayingFrame >= stonesData[i].startPlayingFrame)
								{
									stonesData[i].stoneTransform.position = Vector3.Lerp(stonesData[i].coords[0], stonesData[i].coords[1], moveTimer / timeLine[1]);

									vectorForRotation.y = GameManagerScript.instance.angularForce * 0.25f * Vector3.Distance(stonesData[i].coords[0], stonesData[i].coords[1]);
									
									stonesData[i].stoneTransform.localEulerAngles += vectorForRotation;
								}
							}
							else if (stonesData[i].coords.Count > 0)
							{
								if (currentPlayingFrame >= stonesData[i].startPlayingFrame)
								{
									stonesData[i].stoneTransform.position = Vector3.Lerp(stonesData[i].lastPosition, stonesData[i].coords[0], 1.0f);

									vectorForRotation.y = GameManagerScript.instance.angularForce * 0.25f * Vector3.Distance(stonesData[i].lastPosition, stonesData[i].coords[0]);
									
									stonesData[i].stoneTransform.localEulerAngles += vectorForRotation;
								}
							}

							if (stonesData[i].coords.Count > 0)
							{
								if (currentPlayingFrame >= stonesData[i].startPlayingFrame)
								{
									stonesData[i].lastPosition = stonesData[i].coords[0];

									stonesData[i].coords.RemoveAt(0);
								}
							}
						}

						currentPlayingFrame++;
						
						checkCollisionFrames(currentPlayingFrame);
						
						timeLine.RemoveAt(0);

						GameManagerScript.instance.firstSweepPosition = stonesData[stonesData.Count - 1].stoneTransform.transform.position + new Vector3(-0.7f, 0.0f, 0.2f);
						GameManagerScript.instance.secondSweepPosition = stonesData[stonesData.Count - 1].stoneTransform.transform.position + new Vector3(0.6f, 0.0f, -0.1f);

						if (GameManagerScript.instance.sweepPhase != SweepPhase.MoveToStone)
						{
							SceneManagerScript.instance.playerFirst[playerIndex].transform.position = GameManagerScript.instance.firstSweepPosition;
							SceneManagerScript.instance.playerSecond[playerIndex].transform.position = GameManagerScript.instance.secondSweepPosition;
						}
					}
					else
					{
						for (int i = 0; i < stonesData.Count; i++)
						{
							if (stonesData[i].coords.Count > 0)
							{
								if (currentPlayingFrame >= stonesData[i].startPlayingFrame)
								{
									stonesData[i].coords.RemoveAt(0);
								}
							}
						}

						currentPlayingFrame++;

						checkCollisionFrames(currentPlayingFrame);

						timeLine.RemoveAt(0);

						if (timeLine.Count == 0)
						{
							for (int i = 0; i < stoneOutStates.Count; i++)
							{
								SceneManagerScript.instance.stonesScript[i].isOut = stoneOutStates[i];
							}
							
							wasUpdate = false;
						}
					}
				}
			}
		}
	}
	
	public static void onStonesCollision()
	{
		// The event is tagged with currentSavedFrame, the number of snapshots so far, so playback
		// fires it once currentPlayingFrame reaches that number.
		if (Global.gameMode == GameMode.Multiplayer && NetworkLayer.isOnTurnSide() == true)
		{
			stonesCollisionFrames.Add(currentSavedFrame);
		}
	}
	
	public static void onStartSweeping()
	{
		if (Global.gameMode == GameMode.Multiplayer && NetworkLayer.isOnTurnSide() == true)
		{
			sweepsStartFrames.Add(currentSavedFrame);
		}
	}
	
	public static void onEndSweeping()
	{
		// Unlike the other two event hooks, this records in multiplayer without checking whose
		// turn it is.
		if (Global.gameMode == GameMode.Multiplayer)
		{
			sweepsEndFrames.Add(currentSavedFrame);
		}
	}

	public static int lastCheckedIndex = 0;

	/// <summary>
	/// Called after each increment of currentPlayingFrame. lastCheckedIndex stops the same frame
	/// from firing twice, and matched entries are removed so each event plays once; the i-- after
	/// RemoveAt keeps the next entry from being skipped.
	/// </summary>
	public static void checkCollisionFrames(int requiredIndex)
	{
		if (lastCheckedIndex == requiredIndex)
		{
			return;
		}
		
		lastCheckedIndex = requiredIndex;

		for (int i = 0; i < stonesCollisionFrames.Count; i++)
		{
			if (stonesCollisionFrames[i] == requiredIndex)
			{
				SoundManager.GetInstance().PlaySound("Sounds/collision3", AudioSourceType.Sound, false);
				
				stonesCollisionFrames.RemoveAt(i);
				
				i--;
			}
		}

		for (int i = 0; i < sweepsStartFrames.Count; i++)
		{
			if (sweepsStartFrames[i] == requiredIndex)
			{
				GameManagerScript.instance.sweeping = true;

				SoundManager.GetInstance().PlaySound("Sounds/sweep", AudioSourceType.Sound, true);
				
				sweepsStartFrames.RemoveAt(i);
				
				i--;
			}
		}

		for (int i = 0; i < sweepsEndFrames.Count; i++)
		{
			if (sweepsEndFrames[i] == requiredIndex)
			{
				GameManagerScript.instance.sweeping = false;

				SoundManager.GetInstance().StopSound("sweep");
				
				sweepsEndFrames.RemoveAt(i);
				
				i--;
			}
		}
	}

	public static void onDestroyStone(int deletedStoneIndex)
	{
		// Later stones shift down one index, so stonesScript and stoneOutStates need the same
		// removal to keep index i paired.
		stonesData.RemoveAt(deletedStoneIndex);
	}
}
