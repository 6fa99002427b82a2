/*
 * Holds per-stone state: owner, colour, visibility, whether physics drives the stone, and a saved
 * pose to return to. SaveToStream and LoadFromStream carry that state. SetPhysicalActive switches
 * between rigid-body simulation and a kinematic, trigger-only stone. Collision callbacks play one
 * impact sound per stone pair, chosen by the faster stone's speed, and report the first contact
 * with another stone once to the ComputerPlayer held in computerNotified.
 */
using System;
using System.IO;
using UnityEngine;

public class StoneScript : MonoBehaviour
{                
	public int stoneName;
    public PlayerName playerName;
    public StoneColor stoneColor;
    public bool inFreeGuardZone;
    public bool isOut;
    public bool isVisible;
    public bool physicalActive;
    private bool playedSound;

    private Vector3 oldPosition;
	private Quaternion oldRotation;
    public Vector3 lastMovePosition;
    public float lastMoveDistance;

    public ComputerPlayer computerNotified;
    public bool shouldSetNotified;

    /// <summary>
    /// Field order must match LoadFromStream exactly. Only whether a computer player is waiting is
    /// written, not the player itself; isOut is not written.
    /// </summary>
    public void SaveToStream(BinaryWriter writer)
    {
        GFunc.WriteVector3(writer, gameObject.transform.position);
        GFunc.WriteQuaternion(writer, gameObject.transform.rotation);
        GFunc.WriteVector3(writer, oldPosition);
        GFunc.WriteVector3(writer, lastMovePosition);
        GFunc.WriteQuaternion(writer, oldRotation);

        writer.Write(stoneName);
        writer.Write((int)playerName);
        writer.Write((int)stoneColor);
        writer.Write(inFreeGuardZone);
        writer.Write(isVisible);
        writer.Write(physicalActive);
        writer.Write(computerNotified != null);
        writer.Write(lastMoveDistance);
        GFunc.WriteVector3(writer, gameObject.rigidbody.velocity);
        GFunc.WriteVector3(writer, gameObject.rigidbody.angularVelocity);
    }

    public void LoadFromStream(BinaryReader reader)
    {
        gameObject.transform.position = GFunc.ReadVector3(reader);
        gameObject.transform.rotation = GFunc.ReadQuaternion(reader);
        oldPosition = GFunc.ReadVector3(reader);
        lastMovePosition = GFunc.ReadVector3(reader);
        oldRotation = GFunc.ReadQuaternion(reader);

        stoneName = reader.ReadInt32();
        playerName = (PlayerName)reader.ReadInt32();
        stoneColor = (StoneColor)reader.ReadInt32();
        inFreeGuardZone = reader.ReadBoolean();
        // Goes through SetVisible and SetPhysicalActive so renderers, kinematic state and
        // colliders follow the loaded flags.
        SetVisible(reader.ReadBoolean());
        SetPhysicalActive(reader.ReadBoolean());
        // The saved flag goes into shouldSetNotified; computerNotified itself is left as it was.
        shouldSetNotified = reader.ReadBoolean();
        lastMoveDistance = reader.ReadSingle();

        // Both velocities are always read to keep the stream in step, but they are applied only to
        // a non-kinematic body.
        Vector3 v = GFunc.ReadVector3(reader);
        if (physicalActive)
            gameObject.rigidbody.velocity = v;

        v = GFunc.ReadVector3(reader);
        if (physicalActive)
            gameObject.rigidbody.angularVelocity = v;
    }

	public void Awake()
	{
        computerNotified = null;
		oldPosition = Vector3.zero;
        oldRotation = new Quaternion(0, 0, 0, 0);
        playerName = PlayerName.None;
        stoneColor = StoneColor.None;
        inFreeGuardZone = false;
        isOut = false;
        isVisible = true;
        physicalActive = true;
        shouldSetNotified = false;
        playedSound = false;
        lastMovePosition = Vector3.zero;
        lastMoveDistance = Single.PositiveInfinity;
        
        if (gameObject.rigidbody)
        {
            // Removes the rigid body's default angular speed cap so fast spins are not clipped.
            gameObject.rigidbody.maxAngularVelocity = Single.PositiveInfinity;
            gameObject.rigidbody.interpolation = RigidbodyInterpolation.Extrapolate;
        }
	}
	
	/// <summary>
	/// Snapshot that MoveToOldPosition restores.
	/// </summary>
	public void SavePosition()
	{
		oldPosition = gameObject.transform.position;
        oldRotation = gameObject.transform.rotation;
	}
	
	/// <summary>
	/// Velocities are cleared only for a non-kinematic body; a kinematic stone is just placed.
	/// </summary>
	public void MoveToOldPosition()
	{
		gameObject.transform.position=oldPosition;
        gameObject.transform.rotation = oldRotation;
        if (!gameObject.rigidbody.isKinematic)
        {
            gameObject.rigidbody.velocity = Vector3.zero;
            gameObject.rigidbody.angularVelocity = Vector3.zero;
        }
	}
	
	public void SetVisible(bool value)
	{
		isVisible = value;
		 
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer renderer in renderers){
				renderer.enabled = value;
		}
	}
	
	public void StopStone()
	{	
        if (!gameObject.rigidbody.isKinematic)
        {
            gameObject.rigidbody.velocity = Vector3.zero;
            gameObject.rigidbody.angularVelocity = Vector3.zero;
        }
	}

    /// <summary>
    /// false makes the body kinematic and every child collider a trigger, so the stone ignores
    /// forces and no longer collides solidly; true reverses both.
    /// </summary>
    public void SetPhysicalActive(bool value)
	{
        this.physicalActive = value;

        gameObject.rigidbody.isKinematic = !value;
        Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();
        foreach (Collider col in colliders)
        {
            col.isTrigger = !value;
        }
	}

    /// <summary>
    /// Reports to the waiting computer player once, when contact with another stone ends, then
    /// drops the reference so later contacts go unreported.
    /// </summary>
    public void OnCollisionExit(Collision collisionInfo)
    {
        if (computerNotified != null)
        {
            StoneScript curStone = collisionInfo.gameObject.GetComponent<StoneScript>();
            if (curStone)
            {
                computerNotified.OnExitFirstCollisionWithStone(collisionInfo.gameObject);
                computerNotified = null;
            }
        }
    }

    /// <summary>
    /// Same one-time report from a continuing contact. The type test looks at the first
    /// MonoBehaviour on the other object, so it passes only when that component is a StoneScript.
    /// </summary>
    public void OnCollisionStay(Collision collisionInfo)
    {
        if (computerNotified != null)
        {
            MonoBehaviour mb = collisionInfo.gameObject.GetComponent<MonoBehaviour>();
            if (mb && mb.GetType().ToString() == "StoneScript")
            {
                computerNotified.OnExitFirstCollisionWithStone(collisionInfo.gameObject);
                computerNotified = null;
            }
        }
    }

    public void OnCollisionEnter(Collision collisionInfo)
    {
        MonoBehaviour mb = collisionInfo.gameObject.GetComponent<MonoBehaviour>();
        if (mb && mb.GetType().ToString() == "StoneScript")
        {

            // Both stones of a pair get this callback. The first to run plays the sound and sets
            // its own playedSound. The second sees that flag on the other stone, clears it and
            // stays silent, so one sound plays per hit.
            if ((mb as StoneScript).playedSound)
                (mb as StoneScript).playedSound = false;
            else
            {
                string soundName = string.Empty;
                // The sound is chosen by the faster stone's speed in 0.8 steps: 1.0 gives
                // collision2, and anything above 3.2 gives collision5.
                float maxv = Mathf.Max(gameObject.rigidbody.velocity.magnitude,collisionInfo.gameObject.rigidbody.velocity.magnitude);
                if (maxv <= 0.8f)
                    soundName = "collision1";
                if (maxv > 0.8f && maxv <= 1.6f)
                    soundName = "collision2";
                if (maxv > 1.6f && maxv <= 2.4f)
                    soundName = "collision3";
                if (maxv > 2.4f && maxv <= 3.2f)
                    soundName = "collision4";
                if (maxv > 3.2f)
                    soundName = "collision5";
                SoundManager.GetInstance().PlaySound("Sounds/" + soundName, AudioSourceType.Sound, false);
                StoneSmothMove.onStonesCollision();
                playedSound = true;
            }
        }
    }
}
