/*
 * Drives a camera transform through timed moves and target following in LateUpdate. MoveTo,
 * MoveToObject and LookingForObject record a start pose, an end pose or target, and a duration,
 * then set moveType. LateUpdate interpolates by the fraction of time elapsed until the duration
 * runs out. TimeIsOver then snaps to the end pose and either ends the move or, when following is
 * on, switches to smoothed per-frame following. Several of these components can sit on one camera:
 * isActive decides which one moves it and which one GetActiveScript returns.
 */
using System.IO;
using UnityEngine;

public class ScriptingCamera : MonoBehaviour
{
    public float followSpeed = 1.0f;
    public GameManagerScript manager;

    private Transform thisTransform;
    private Transform targetTransform;
    private Vector3 fromPosition;
    private Quaternion fromRotation;
    public bool isActive;
    public bool isLockForGamePhase;
    public GamePhase currentGamePhase;

    //move options
    private Vector3 toPosition;
    private Quaternion toRotation;
    private Vector3 toOffset;
    private float toTime;
    private bool followByTarget;
    //move vars
    private float pastTime;
    private MoveType moveType;
    private bool moveToStartPoint;

    /// <summary>
    /// Writes fields in a fixed order that LoadFromStream reads back one for one, so adding or
    /// moving a field means changing both methods together. The target transform is not written.
    /// </summary>
    public void SaveToStream(BinaryWriter writer)
    {
        GFunc.WriteVector3(writer, gameObject.transform.position);
        GFunc.WriteQuaternion(writer, gameObject.transform.rotation);
        GFunc.WriteVector3(writer, fromPosition);
        GFunc.WriteVector3(writer, toPosition);
        GFunc.WriteVector3(writer, toOffset);
        GFunc.WriteQuaternion(writer, fromRotation);
        GFunc.WriteQuaternion(writer, toRotation);

        writer.Write(isActive);
        writer.Write(isLockForGamePhase);
        writer.Write(followByTarget);
        writer.Write(moveToStartPoint);

        writer.Write((int)currentGamePhase);
        writer.Write((int)moveType);
        writer.Write(toTime);
        writer.Write(pastTime);
        writer.Write(followSpeed);
    }

    public void LoadFromStream(BinaryReader reader)
    {
        gameObject.transform.position = GFunc.ReadVector3(reader);
        gameObject.transform.rotation = GFunc.ReadQuaternion(reader);
        fromPosition = GFunc.ReadVector3(reader);
        toPosition = GFunc.ReadVector3(reader);
        toOffset = GFunc.ReadVector3(reader);
        fromRotation = GFunc.ReadQuaternion(reader);
        toRotation = GFunc.ReadQuaternion(reader);

        isActive = reader.ReadBoolean();
        isLockForGamePhase = reader.ReadBoolean();
        followByTarget = reader.ReadBoolean();
        moveToStartPoint = reader.ReadBoolean();

        currentGamePhase = (GamePhase)reader.ReadInt32();
        moveType = (MoveType)reader.ReadInt32();
        toTime = reader.ReadSingle();
        pastTime = reader.ReadSingle();
        followSpeed = reader.ReadSingle();
    }

    /// <summary>
    /// isActive is cleared before Destroy because Unity removes the component only at the end of
    /// the frame. Until then GetActiveScript skips it and its LateUpdate returns early.
    /// </summary>
    public static void RemoveScript(GameObject cam)
    {
        ScriptingCamera script = cam.GetComponent<ScriptingCamera>();
        if (script)
        {
            script.isActive = false;
            Destroy(script);
        }
    }

    /// <summary>
    /// Returns the first attached ScriptingCamera whose isActive is set, in the order GetComponents
    /// gives, or null when there is none.
    /// </summary>
    public static ScriptingCamera GetActiveScript(GameObject cam)
    {
        ScriptingCamera[] scripts = cam.GetComponents<ScriptingCamera>();
        foreach (ScriptingCamera script in scripts)
        {
            if (script.isActive)
                return script;
        }
        return null;
    }

    /// <summary>
    /// Ends any move at once and leaves the camera where it is; Moving then reports false.
    /// </summary>
    public void Stop()
    {
        targetTransform = null;
        moveType = MoveType.None;
    }

    public bool Moving()
    {
        return moveType != MoveType.None;
    }

    public void Awake()
    {
        isActive = true;
        isLockForGamePhase = false;
        thisTransform = gameObject.transform;
        toOffset = Vector3.zero;
        moveType = MoveType.None;
        // Needs a scene object named GameManager that carries a GameManagerScript.
        manager = GameObject.Find("GameManager").GetComponent<GameManagerScript>();
    }

    /// <summary>
    /// Snaps to the end pose of the current move and clears moveToStartPoint. After that, later
    /// frames either do nothing because the move has ended, or use the followSpeed branch of
    /// LateUpdate when followByTarget is set. MoveToObject and LookingForObject read
    /// targetTransform here, so it must still be set.
    /// </summary>
    public void TimeIsOver()
    {
        switch (moveType)
        {
            case MoveType.MoveToPosition:
                moveType = MoveType.None;
                thisTransform.position = toPosition;
                thisTransform.rotation = toRotation;
                break;

            case MoveType.MoveToObject:
                thisTransform.position = targetTransform.position + toOffset;
                thisTransform.rotation = toRotation;
                if (!followByTarget)
                    moveType = MoveType.None;
                break;

            case MoveType.LookingForObject:
                thisTransform.position = toPosition;
                thisTransform.rotation = Quaternion.LookRotation(targetTransform.position - thisTransform.position);
                if (!followByTarget)
                    moveType = MoveType.None;
                break;
        }
        moveToStartPoint = false;
    }
	
	public void finish_move () // перемещение до конца
	{
		// Puts elapsed time just short of the duration, so the next LateUpdate frames finish the
		// last step and then reach TimeIsOver.
		pastTime = toTime - 0.01f;
	}

    public void LateUpdate()
    {
        if (!isActive)
            return;

        if (moveType != MoveType.None)
        {   
            // The end check runs before interpolation. In the frame the time runs out, the pose is
            // snapped and the switch below then does nothing or starts following.
            if (pastTime >= toTime && moveToStartPoint)
                TimeIsOver();

            // k is the fraction of the move done: with toTime 2 and pastTime 0.5, k is 0.25. A
            // zero or negative duration gives k 1, a jump to the end. While following, k stays 0
            // and is unused.
            float k = 0;

            if (moveToStartPoint)
                if (toTime > 0)
                    k = pastTime / toTime;
                else
                    k = 1.0f;

            switch (moveType)
            {
                case MoveType.MoveToPosition:
                    thisTransform.position = Vector3.Lerp(fromPosition, toPosition, k);
                    thisTransform.rotation = Quaternion.Lerp(fromRotation, toRotation, k);
                    break;

                // During the timed part the camera heads for the target's current position plus
                // the offset, so a moving target is tracked before the move ends. Afterwards it
                // closes a followSpeed times deltaTime share of the remaining gap each frame; with
                // followSpeed 1 at 60 fps that is about 1/60 of the gap.
                case MoveType.MoveToObject:
                    if (moveToStartPoint)
                    {
                        thisTransform.position = Vector3.Lerp(fromPosition, targetTransform.position + toOffset, k);
                        thisTransform.rotation = Quaternion.Lerp(fromRotation, toRotation, k);
                    }
                    else
                        thisTransform.position = Vector3.Lerp(thisTransform.position, targetTransform.position + toOffset, followSpeed * Time.deltaTime);
                    break;

                case MoveType.LookingForObject:
                    // The look rotation is recomputed every frame from the live target, so the
                    // turn ends facing the target even if it moved. The stored toRotation is not
                    // used in this mode.
                    Quaternion rot = Quaternion.LookRotation(targetTransform.position - thisTransform.position);
                    if (moveToStartPoint)
                    {
                        thisTransform.rotation = Quaternion.Lerp(fromRotation, rot, k);
                        thisTransform.position = Vector3.Lerp(fromPosition, toPosition, k);
                    }
                    else
                        thisTransform.rotation = Quaternion.Lerp(thisTransform.rotation, rot, followSpeed * Time.deltaTime);

                    break;
            }

            // Elapsed time is scaled by StoneSmothMove.speed_k, so moves speed up or slow down
            // with that shared factor.
            pastTime += Time.deltaTime * StoneSmothMove.speed_k;
        }
    }

    /// <summary>
    /// Starts a timed move from the current pose. It also clears targetTransform and sets
    /// MoveToPosition, which MoveToObject and LookingForObject overwrite after calling it.
    /// </summary>
    public void MoveTo(Vector3 pos, Quaternion rot, float moveTime)
    {
        toPosition = pos;
        toRotation = rot;
        toTime = moveTime;
        pastTime = 0;
        fromPosition = thisTransform.position;
        fromRotation = thisTransform.rotation;
        moveType = MoveType.MoveToPosition;
        moveToStartPoint = true;
        targetTransform = null;
    }

    /// <summary>
    /// With justSetTarget, only the target is replaced and any running move keeps its type and
    /// timing. toPosition is fixed at call time, but LateUpdate aims at the live target position
    /// plus offset. A missing obj changes nothing.
    /// </summary>
    public void MoveToObject(GameObject obj, Quaternion rot, Vector3 offset, float moveTime, bool follow, bool justSetTarget)
    {
        if (obj)
        {
            if (!justSetTarget)
            {
                MoveTo(obj.transform.position + offset, rot, moveTime);
                toOffset = offset;
                followByTarget = follow;
                moveType = MoveType.MoveToObject;
            }

            targetTransform = obj.transform;
        }
    }

    /// <summary>
    /// Only swaps the target; obj must not be null.
    /// </summary>
    public void SetTarget(GameObject obj)
    {
        targetTransform = obj.transform;
    }

    /// <summary>
    /// Moves to fromPos while turning toward obj. Because followByTarget is set, the camera keeps
    /// turning to track obj after the move ends. The identity rotation passed to MoveTo is not used
    /// by this mode.
    /// </summary>
    public void LookingForObject(GameObject obj, Vector3 fromPos, float moveTime)
    {
        if (obj)
        {
            MoveTo(fromPos, Quaternion.identity, moveTime);
            targetTransform = obj.transform;
            moveType = MoveType.LookingForObject;
            followByTarget = true;
        }
    }

    /// <summary>
    /// This version only records the phase; the other two arguments are not used here.
    /// </summary>
    public virtual void UpdateGamePhase(GamePhase phase, bool changeCamera, bool onlyTarget)
    {
        currentGamePhase = phase;
    }
}
