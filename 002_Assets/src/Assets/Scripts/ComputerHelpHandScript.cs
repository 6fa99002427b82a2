/*
 * Drives an on-screen help finger that glides to a position and angle over a set time, then holds
 * for a pause before it stops. A glide starts with MoveOnScreen, MoveToWorld or MoveToObject, and
 * Update interpolates position and angle each frame. When an object is being tracked, Update
 * re-aims each frame at that object's projected position. The motion state can be written to and
 * read back from a binary stream, and the finger sprite is hidden whenever the hand is not both
 * moving and active.
 */
using UnityEngine;
using System.IO;


 public class ComputerHelpHandScript : MonoBehaviour {

	public	bool			isMoving = false;
	public	bool			isActive = false;
	public  bool			isPush = false;
	public	bool			sweepLeft = false;

	public	HelpPhase		handPhase = HelpPhase.Init;

	public	float			sweepTime = 0;
	public	float			sweepTimePause = 0;
	public	int				sweepCount = 0;


	/// <summary>
	/// Created in Start; PushButton, GetPointerPos and Update all dereference it, so Start must run
	/// before they are called.
	/// </summary>
	GameObject			guiObject = null;
	/// <summary>
	/// mTime is the glide duration, cTime the time elapsed in it, and pTime the pause left after
	/// arrival, counted down to below zero.
	/// </summary>
	float				mTime = 0;
	float				cTime = 0;
	float				pTime = 0;
	Vector2				startPos = Vector2.zero;
	Vector2				finishPos = Vector2.zero;
	float				startAngle = 0;
	float				finishAngle = 0;
	float				currentAngle = 0;
	/// <summary>
	/// When set, Update ignores finishPos and re-aims at this object every frame.
	/// </summary>
	GameObject			toObject = null;

	//---------------------------------------------------------------------------------------------
    public void SaveToStream(BinaryWriter writer)
    {
        // The write order must match LoadFromStream field for field; isPush and toObject are not
        // stored.
        GFunc.WriteVector3(writer, gameObject.transform.position);
        GFunc.WriteVector2(writer, startPos);
        GFunc.WriteVector2(writer, finishPos);

        writer.Write(isMoving);
        writer.Write(isActive);
        writer.Write(sweepLeft);

        writer.Write((int)handPhase);
        writer.Write(sweepCount);

        writer.Write(sweepTime);
        writer.Write(sweepTimePause);

        writer.Write(mTime);
        writer.Write(cTime);
        writer.Write(pTime);

        writer.Write(startAngle);
        writer.Write(finishAngle);
        writer.Write(currentAngle);
    }

    //---------------------------------------------------------------------------------------------
    public void LoadFromStream(BinaryReader reader)
    {
        gameObject.transform.position = GFunc.ReadVector3(reader);
        startPos = GFunc.ReadVector2(reader);
        finishPos = GFunc.ReadVector2(reader);

        isMoving = reader.ReadBoolean();
        isActive = reader.ReadBoolean();
        sweepLeft = reader.ReadBoolean();

        // Read as Int32 to mirror the int cast in SaveToStream.
        handPhase = (HelpPhase)reader.ReadInt32();
        sweepCount = reader.ReadInt32();

        sweepTime = reader.ReadSingle();
        sweepTimePause = reader.ReadSingle();

        mTime = reader.ReadSingle();
        cTime = reader.ReadSingle();
        pTime = reader.ReadSingle();

        startAngle = reader.ReadSingle();
        finishAngle = reader.ReadSingle();
        currentAngle = reader.ReadSingle();
    }

    //---------------------------------------------------------------------------------------------
    public void Start()
	{
		toObject = null;
		sweepTime = 0;
		startAngle = 0;
		sweepCount = 0;
		sweepTimePause = 0;

		isActive = true;


		// -- create animated sprite
		guiObject = AnimatedSprite.createTexturedSprite("Finger", new Vector2(1.03f, 1.2f), Resources.Load("Materials/GameScene/Finger") as Material, false, new Vector2(0, 1));
		guiObject.transform.parent = transform;
		guiObject.transform.localEulerAngles = new Vector3(0, 0, -45);
		// With an unrotated hand, this 1.2 offset cancels the 1.2 subtracted in Update, so the
		// sprite sits on a tracked object.
		guiObject.transform.localPosition = new Vector3(0, 1.2f, 0);
	}

	//---------------------------------------------------------------------------------------------
	public void	ResetHand()
	{
		isMoving = false;
		sweepLeft = false;		
		handPhase = HelpPhase.Init;
	}

	//---------------------------------------------------------------------------------------------
	public void MoveTo(Vector2 toPos)
	{
		// Teleports and cancels any glide in progress.
		isMoving = false;
		gameObject.transform.position = toPos;
	}

	//---------------------------------------------------------------------------------------------
	public void MoveToObject( GameObject obj, float toAngle, float moveTime, float pauseTime )
	{
		if (obj && moveTime >= 0 && isActive)
		{
			// MoveOnScreen clears toObject, so it must be assigned afterwards; the zero target is
			// replaced each frame.
			MoveOnScreen( Vector3.zero, toAngle,  moveTime, pauseTime );
			toObject = obj;
		}
	}

	//---------------------------------------------------------------------------------------------
	public void MoveOnScreen(Vector3 toPos, float toAngle, float moveTime, float pauseTime)
	{
		// Tracking is cleared even when the move is rejected.
		toObject = null;
		if (isActive && moveTime >= 0)
		{
			isMoving = true;
			mTime = moveTime;
			pTime = pauseTime;
			cTime = 0;
			// startAngle is not reset here; it is only updated when a glide completes, so an
			// interrupted glide restarts from the last finished angle.
			startPos = gameObject.transform.position;
			finishPos = toPos;
			finishAngle = toAngle;
		}
	}

	//---------------------------------------------------------------------------------------------
	public void MoveToWorld(Vector3 toPos, float toAngle, float moveTime, float pauseTime)
	{
		MoveOnScreen (toPos, toAngle, moveTime, pauseTime);
		if (isActive && moveTime >= 0)
		{
			finishPos = toPos;
		}
	}

	//---------------------------------------------------------------------------------------------
	public void PushButton(bool _psh)
	{
		if (isPush != _psh)
		{
			isPush = _psh;
			// A pressed finger shrinks to 75% scale.
			guiObject.transform.localScale = Vector3.one * ( (isPush) ? 0.75f : 1);
		}
	}

	//---------------------------------------------------------------------------------------------
	public Vector2 GetPointerPos()
	{
		Vector3 p = TextCamera.textCameraComponent.WorldToScreenPoint (guiObject.transform.position);
		return new Vector2 (p.x, p.y);
	}

	//---------------------------------------------------------------------------------------------
	 public void Update()
	 {
		if (isMoving && isActive)
		{
			guiObject.SetActive(true);
			float t = 1;
			// Example: with mTime 0.5, after 0.2 s t is 0.4; with mTime 0, the first frame passes
			// the end and t snaps to 1.
			if (cTime <= mTime)
			{
					t = 0;
					cTime += Time.deltaTime;
					if (cTime < mTime)
					{
						t = cTime / mTime;
					}
					else
					{
						t = 1;
						// Commits the angle so the next glide starts from it.
						startAngle = finishAngle;
					}

					Vector3 toPos = finishPos;

					if (toObject)
					{
						// Projects through the main camera to screen space, then back into
						// text-camera space, so the finger overlays the object.
						Vector3 h = Camera.main.WorldToScreenPoint(toObject.transform.position);
						toPos = TextCamera.textCameraComponent.ScreenToWorldPoint(h);
						toPos.y -= 1.2f;
					}


					gameObject.transform.position = Vector2.Lerp(startPos, toPos, t);

					currentAngle = GFunc.LerpFloat(startAngle, finishAngle, t);

					gameObject.transform.localEulerAngles = new Vector3(0, 0, -currentAngle);
			}
			else
			if (pTime >= 0)
				{
					pTime -= Time.deltaTime;
					if (pTime < 0)
					{
						isMoving = false;
					}
				}

			// During the pause t stays 1, so the flag rests at its end point.
			if (handPhase == HelpPhase.broom_A5)
			{
				// move navigation_Flag along with the hand
				SceneManagerScript.instance.navigation_Flag.transform.position = Vector3.Lerp( new Vector3(0.2f, 0, 41.2f), new Vector3(1.9f, 0, 39.8f), t);
			}

		}
		else
		{
			guiObject.SetActive(false);
		}
		 

	}
}
