/*
 * Slides a help banner, made of a transparent field and centred text, between a spot one unit
 * below the screen's bottom edge and a spot just above it. ShowPanel and HidePanel only arm a
 * timed slide, and only when no slide is running. Update then moves the banner each frame from the
 * elapsed time until the duration is reached, and goes back to idle. SetTextForHelpPhase picks a
 * localization key from the tutorial phase and also decides whether Update may animate at all. The
 * text setters use the panelText that Start creates.
 */
using UnityEngine;
using DataManagement;
public class HelpPanelScript : MonoBehaviour
{
	public enum PanelAction
	{
		None,
		Show,
		Hide
	}

	public GameObject panelObject;
	public TextMesh panelText;

	/// <summary>
	/// Duration of the current slide in seconds; currentShowTime adds up Time.deltaTime toward it.
	/// </summary>
	float showTime;
	float currentShowTime;
	PanelAction action;
	/// <summary>
	/// Also sets the shown position: the banner's centre ends half this height above the bottom
	/// edge, minus 0.06.
	/// </summary>
	float panelHeight = 0.65f;
	/// <summary>
	/// While false, Update skips animating entirely, so an armed slide stays frozen until a later
	/// phase turns this back on.
	/// </summary>
	bool is_showhelp;
	// Use this for initialization
	public void Start ()
	{
		action = PanelAction.None;
		is_showhelp = true;
		panelObject = InterfaceBuilder.createBackField("BlueField", new Vector2 (5,panelHeight), new Vector2 (0.5f, 0.5f), true, InterfaceBuilder.BackFieldTextureSet.Transparent);

		panelObject.transform.parent = transform;
		panelObject.transform.localPosition = new Vector3 (0, 0, 0);
		
		panelText = TextCamera.createTextObject (string.Empty, new Vector2(0,0), 0.1f, Color.white, TextAnchor.MiddleCenter, TextAlignment.Center).GetComponent<TextMesh>();
		panelText.transform.parent = transform;
		panelText.transform.localPosition = new Vector3 (0, 0, -0.1f);
		panelText.name = "HelpText";

		// Starts parked one unit below the bottom edge, the same Y that the hide slide ends at.
		gameObject.transform.position = new Vector3(0, 
		                                            InterfaceBuilder.getRealYCoordinate(0) -1,
		                                            0);
	}

	public void ShowPanel (float time)
	{
		// A negative time, or a slide already running, drops the request; it is not queued.
		if (time >= 0 && action == PanelAction.None)
		{
			showTime = time;
			currentShowTime = 0;
			action = PanelAction.Show;
		}
	}

	public void ShowPanelWithText (float time, string text)
	{
		// The text changes even when the slide request is dropped.
		panelText.text = text;
		ShowPanel (time);
		TurnPopupWindow.SetVisibility(false);
    }

	public void HidePanel (float time)
	{
		// The popup is made visible even if this hide request is dropped because a slide is still
		// running.
		TurnPopupWindow.SetVisibility(true);
		if (time >= 0 && action == PanelAction.None)
		{
			showTime = time;
			currentShowTime = 0;
			action = PanelAction.Hide;
		}
    }

	public void SetText(string newText)
	{
		 panelText.text = newText;
    }

	public void SetTextForHelpPhase(HelpPhase helpPhase)
	{

		string textForPhase = string.Empty;
		is_showhelp = helpPhase >= HelpPhase.ReferencePoint;
		// The checks run in order and a later match overwrites the key, so where ranges overlap
		// the last one wins; a phase that matches none leaves the text empty.
		if (helpPhase >= HelpPhase.ReferencePoint && helpPhase < HelpPhase.CounterclockwiseTurn)
		{
			textForPhase = @"Game_Help_ReferencePoint";
		}

		if (helpPhase >= HelpPhase.Stone2 && helpPhase < HelpPhase.ClockwiseTurn)
		{
			textForPhase = @"Game_Help_CounterclockwiseTurn";
		}

		if (helpPhase >= HelpPhase.ClockwiseTurn && helpPhase < HelpPhase.ToStoneA1)
		{
			textForPhase = @"Game_Help_ClockwiseTurn";
        }

		if (helpPhase == HelpPhase.ToStoneA1)
		{
			textForPhase = @"Game_Help_MoreForce";
        }

		if (helpPhase == HelpPhase.ForceA1)
		{
			textForPhase = @"Game_Help_LessForce";
        }

		if (helpPhase >= HelpPhase.Bang2  && helpPhase < HelpPhase.ShootingEnd)
		{
			textForPhase = @"Game_Help_Direction";
        }

		if (helpPhase >= HelpPhase.BroomFirstTouch  && helpPhase < HelpPhase.BroomTouchWhileMove)
		{
			textForPhase = @"Game_Help_Sweeping";
        }
		
		// An empty key clears the text rather than being looked up in Localization.
		if (textForPhase == string.Empty)
		   panelText.text = string.Empty;
		else
		   	panelText.text = Localization.GetInstance().GetText(textForPhase);
	   }

	// Update is called once per frame
	public void Update ()
	{ 
		if (action != PanelAction.None && is_showhelp == true)
		{
			// The direction is read before action may be reset below, so the final frame still
			// moves the right way.
			bool mode = action == PanelAction.Show;
			float perc;
			// With showTime 0.5 and 0.25 s elapsed, perc is 0.5, halfway. Once the time runs out,
			// perc snaps to 1 so the banner lands exactly on its target. A showTime of 0 goes
			// straight to that branch, so there is never a division by zero.
			if (currentShowTime < showTime)
			{
				perc = currentShowTime / showTime;
			}
			else
			{
				perc = 1;
				action = PanelAction.None;
			}

			if (mode)
			{
				gameObject.transform.position = new Vector3(gameObject.transform.position.x,
				                                            GFunc.LerpFloat(InterfaceBuilder.getRealYCoordinate(0) -1,
                                                                            InterfaceBuilder.getRealYCoordinate(0) + panelHeight/2.0f - 0.06f,
                                                                            perc),
				                                            gameObject.transform.position.z);
			}
			else
			{
			
				gameObject.transform.position = new Vector3(gameObject.transform.position.x,
				                                            GFunc.LerpFloat(InterfaceBuilder.getRealYCoordinate(0) + panelHeight/2.0f - 0.06f,
                                                                            InterfaceBuilder.getRealYCoordinate(0) -1,
				                                                            perc),
				                                            gameObject.transform.position.z);
			}

			// Time is added after moving, so the first frame draws perc 0.
			currentShowTime += Time.deltaTime;
		}
	}
}
