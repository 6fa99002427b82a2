/*
 * Tracks mouse or touch pointers once per frame in a shared static list of ClickInfo records that
 * other code reads. On editor, web and desktop Metro platforms, only entry 0 is used, fed by the
 * left mouse button. On touch platforms, entry i follows touch index i. Entries are added when a
 * touch begins, marked free when it ends, and removed on the next frame. A second pass turns
 * current and start positions into a total drag offset and a per-frame offset. It also raises
 * isMouseLateMoved once the drag passes 10 pixels. countClicks limits how many entries each pass
 * looks at.
 */
using UnityEngine;
using System.Collections.Generic;

public class MouseInput : MonoBehaviour {

	public enum MouseState {Idle, ButtonDown, ButtonUp, Moved}; //состояния указателя мыши
	public static MouseState 				mouseState				=	MouseState.Idle;

	public class ClickInfo
	{
		public int fingerId;
		public bool isFree;
		public bool isMouseMoved;
		public bool isMouseButtonDown;
		public bool isMouseButtonUp;
		public bool isMouseLateMoved;
		public float startMousePositionX;
		public float startMousePositionY;
		public float curentMousePositionX;
		public float curentMousePositionY;
		public float deltaClickMousePositionX;
		public float deltaClickMousePositionY;
		public float deltaFrameMousePositionX;
		public float deltaFrameMousePositionY;

		public ClickInfo()
		{
			fingerId 					= 0;
			isFree						= false;
			isMouseMoved 				= false;
			isMouseButtonDown 			= false;
			isMouseButtonUp 			= false;
			isMouseLateMoved			= false;
			startMousePositionX 		= 0f;
			startMousePositionY			= 0f;
			curentMousePositionX		= 0f;
			curentMousePositionY		= 0f;
			deltaClickMousePositionX	= 0f;
			deltaClickMousePositionY	= 0f;
			deltaFrameMousePositionX	= 0f;
			deltaFrameMousePositionY	= 0f;
		}
	}

	public static List<ClickInfo> 			clickInfo 				= new List<ClickInfo>();
	/// <summary>
	/// Number of entries in clickInfo that Update treats as live this frame; on touch platforms it
	/// follows Input.touchCount.
	/// </summary>
	public static int 						countClicks 			= 1;
	public static Transform 				cameraTransform;

	void Awake()
	{
		// Each instance adds one entry to the static list, so entry 0 exists before the first
		// Update.
		clickInfo.Add(new ClickInfo());
		cameraTransform = transform;
	}

	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {

		for(int i=0; i<countClicks; i++)
		{
			// isMouseButtonUp is a one-frame flag: it is cleared at the start of every frame and
			// set again only on a release.
			clickInfo[i].isMouseButtonUp = false;

			// Entry 0 is never removed, so index 0 stays valid for mouse input and for the
			// fallback of getIndexTouchByFingerId.
			if(clickInfo.Count>1)
			{
				if(clickInfo[i].isFree)
				{
					clickInfo.RemoveAt(i);
					countClicks--;
					// Step back so that the entry which slides into index i after RemoveAt is also
					// checked.
					i--;
				}
			}
		}

		if(Application.platform == RuntimePlatform.WindowsEditor ||
		   Application.platform == RuntimePlatform.OSXEditor ||
		   Application.platform == RuntimePlatform.OSXWebPlayer ||
		   Application.platform == RuntimePlatform.WindowsWebPlayer ||
		   Application.platform == RuntimePlatform.MetroPlayerX86 ||
		   Application.platform == RuntimePlatform.MetroPlayerX64
		)
		{
			countClicks = 1;
			
			if(Input.GetKeyDown(KeyCode.Mouse0))
			{
				clickInfo[0].fingerId 				= 0;
				clickInfo[0].isMouseButtonDown 		= true;
				clickInfo[0].isMouseButtonUp 		= false;
				clickInfo[0].startMousePositionX 	= Input.mousePosition.x;
				clickInfo[0].startMousePositionY 	= Input.mousePosition.y;
			}
			else if(Input.GetKeyUp(KeyCode.Mouse0))
			{
				clickInfo[0].isMouseButtonDown 		= false;
				clickInfo[0].isMouseButtonUp 		= true;
				// A release ends the drag state, so the next press starts as a plain click.
				clickInfo[0].isMouseMoved 			= false; 
				clickInfo[0].isMouseLateMoved		= false; 
			}
			
			clickInfo[0].curentMousePositionX = Input.mousePosition.x;
			clickInfo[0].curentMousePositionY = Input.mousePosition.y;
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.Android ||
                Application.platform == RuntimePlatform.WP8Player ||
		        Application.platform == RuntimePlatform.MetroPlayerARM
		)
		{
			countClicks = Input.touchCount;
			
			for(int i=0; i<Input.touchCount; i++)
			{
				if(Input.GetTouch(i).phase == TouchPhase.Began)
				{
					// The list only grows: an entry is added when a touch index has no record yet.
					if(i>=clickInfo.Count)
					{
						clickInfo.Add(new ClickInfo());
					}
					
					clickInfo[i].fingerId 				= Input.GetTouch(i).fingerId;
					clickInfo[i].isFree					= false;
					clickInfo[i].isMouseButtonDown 		= true;
					clickInfo[i].isMouseButtonUp 		= false;
					clickInfo[i].startMousePositionX 	= Input.GetTouch(i).position.x;
					clickInfo[i].startMousePositionY 	= Input.GetTouch(i).position.y;
				}
				
				if(Input.GetTouch(i).phase == TouchPhase.Ended)
				{
					clickInfo[i].isMouseButtonDown 	= false;
					clickInfo[i].isMouseButtonUp 	= true;
					clickInfo[i].isMouseMoved 		= false; 
					clickInfo[i].isMouseLateMoved	= false; 
					clickInfo[i].isFree				= true;
				}
				else if((clickInfo[i].isMouseMoved || clickInfo[i].isMouseButtonDown))
				{
					clickInfo[i].curentMousePositionX = Input.GetTouch(i).position.x;
					clickInfo[i].curentMousePositionY = Input.GetTouch(i).position.y;
				}
			}
		}
		
		for(int i=0; i<countClicks; i++)
		{
			if(clickInfo[i].isMouseButtonUp)
			{
				clickInfo[i].deltaClickMousePositionX = 0;
				clickInfo[i].deltaClickMousePositionY = 0;
				clickInfo[i].deltaFrameMousePositionX = 0;
				clickInfo[i].deltaFrameMousePositionY = 0;
			}
			
			if(clickInfo[i].isMouseButtonDown)
			{
				// The first frame where the position differs from the press point turns the press
				// into a drag. The deltas reset so the block below measures from the press point.
				if((clickInfo[i].startMousePositionX != clickInfo[i].curentMousePositionX && !clickInfo[i].isMouseMoved) ||
				   (clickInfo[i].startMousePositionY != clickInfo[i].curentMousePositionY && !clickInfo[i].isMouseMoved)
				)
				{
					clickInfo[i].isMouseMoved 				= true;
					clickInfo[i].deltaClickMousePositionX 	= 0;
					clickInfo[i].deltaClickMousePositionY 	= 0;
					clickInfo[i].deltaFrameMousePositionX 	= 0;
					clickInfo[i].deltaFrameMousePositionY 	= 0;
				}
			}
			
			if(clickInfo[i].isMouseMoved)
			{
				// Frame delta is the new total offset minus last frame's total. For example, a
				// start x of 100, a previous total of 5 and a current x of 112 give a frame delta
				// of 7 and a new total of 12.
				clickInfo[i].deltaFrameMousePositionX 	= clickInfo[i].curentMousePositionX-clickInfo[i].startMousePositionX-clickInfo[i].deltaClickMousePositionX;
				clickInfo[i].deltaFrameMousePositionY 	= clickInfo[i].curentMousePositionY-clickInfo[i].startMousePositionY-clickInfo[i].deltaClickMousePositionY;
				clickInfo[i].deltaClickMousePositionX 	= clickInfo[i].curentMousePositionX-clickInfo[i].startMousePositionX;
				clickInfo[i].deltaClickMousePositionY 	= clickInfo[i].curentMousePositionY-clickInfo[i].startMousePositionY;
				
				// In that example a total of 12 exceeds 10 pixels, so the drag counts as a late
				// move. The flag stays set until release.
				if(Mathf.Abs(clickInfo[i].deltaClickMousePositionX)>10f || Mathf.Abs(clickInfo[i].deltaClickMousePositionY)>10f)
				{
					clickInfo[i].isMouseLateMoved = true;
				}
			}
		}
	}

	/// <summary>
	/// Linear search over all entries, not just the countClicks live ones.
	/// </summary>
	public static int getIndexTouchByFingerId(int fingerId)
	{
		for(int i=0; i<clickInfo.Count; i++)
		{
			if(clickInfo[i].fingerId == fingerId)
			{
				return i;
			}
		}

		// When no finger matches, index 0 is returned, which looks the same as a match on the
		// first entry.
		return 0;
	}


}
