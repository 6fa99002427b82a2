/*
 * Draws a round countdown for the shot timer, made of a base disc, a blue half-disc, two red
 * half-discs and a seconds label. SetTime turns the remaining seconds into a sweep angle from 0 to
 * 360 and into the label text. Update applies these each frame while isVisible is true. Below 180
 * degrees the first red half rotates over the blue half; from 180 on, the blue half is hidden and
 * the second red half continues the sweep.
 */
using UnityEngine;
using DataManagement;
public class InterfaceTimePanel : MonoBehaviour
{
	/// <summary>
	/// Sweep angle in degrees, from 0 with full time left to 360 with none.
	/// </summary>
	public float currentAng;
	public bool isVisible;
	string text;
	GameObject basePanel;
	GameObject redHalf;
	GameObject redHalf2;
	GameObject blueHalf;
	TextMesh textObject;
	

	public void Start ()
	{
		basePanel = AnimatedSprite.createTexturedSprite("Base", new Vector2(0.6f, 0.6f), Resources.Load(@"Materials/GameScene/TimePanel/Base") as Material, false, new Vector2(0.5f, 0.5f));
		basePanel.transform.parent = transform;
		redHalf = AnimatedSprite.createTexturedSprite("Base", new Vector2(0.6f, 0.6f), Resources.Load(@"Materials/GameScene/TimePanel/RedHalf") as Material, false, new Vector2(0.5f, 0.5f));
		redHalf.transform.parent = basePanel.transform;
		// Z offsets stack the layers: red at -0.05, blue at -0.1, second red at -0.15 and the text
		// at -0.2.
		redHalf.transform.localPosition = new Vector3(0, 0, -0.05f);
		blueHalf = AnimatedSprite.createTexturedSprite("Base", new Vector2(0.6f, 0.6f), Resources.Load(@"Materials/GameScene/TimePanel/BlueHalf") as Material, false, new Vector2(0.5f, 0.5f));
		blueHalf.transform.parent = basePanel.transform;
		blueHalf.transform.localPosition = new Vector3(0, 0, -0.1f);

		redHalf2 = AnimatedSprite.createTexturedSprite("Base", new Vector2(0.6f, 0.6f), Resources.Load(@"Materials/GameScene/TimePanel/RedHalf") as Material, false, new Vector2(0.5f, 0.5f));
		redHalf2.transform.parent = basePanel.transform;
		redHalf2.transform.localPosition = new Vector3(0, 0, -0.15f);
		redHalf2.renderer.enabled = false;

		textObject = (Instantiate(Resources.Load(@"Prefabs/TextTeplate")) as GameObject).GetComponent<TextMesh> ();
		// Starts with the full shot time as text; the label stays hidden until Update runs while
		// visible.
		textObject.text = GameManagerScript.timeForShoot + "";

		textObject.characterSize = 0.08f;
		textObject.alignment = TextAlignment.Center;
		textObject.renderer.enabled = false;
		textObject.transform.parent = basePanel.transform;
		textObject.transform.localPosition = new Vector3(0, 0, -0.2f); 
        

		// Offline mode puts the panel 0.5 from the right edge; otherwise it sits 1.1 from it.
		if (PhotonNetwork.offlineMode)
		{
            basePanel.transform.localPosition = new Vector3(InterfaceBuilder.getRealXCoordinate(1) - 0.5f,
			                                InterfaceBuilder.getRealYCoordinate(1) -
			                                0.4f, 0);
		}
		else
		{
            basePanel.transform.localPosition = new Vector3(InterfaceBuilder.getRealXCoordinate(1) - 1.1f,
			                                InterfaceBuilder.getRealYCoordinate(1) -
			                                0.4f, 0);
		}
	}

	public void Update ()
	{
		// While not visible, Update touches nothing, and the renderers keep their last state.
		if (isVisible)
		{
			basePanel.renderer.enabled = true;
			textObject.renderer.enabled = true;
			textObject.text = text;
			if (currentAng < 180)
			{
				blueHalf.renderer.enabled = true;
				redHalf.renderer.enabled = true;
				redHalf.transform.localEulerAngles = new Vector3(0, 0, - currentAng);
			}
			else if (currentAng >= 180)
			{
				// Past 180 degrees, redHalf keeps its last angle and redHalf2 draws the second
				// half of the sweep.
				blueHalf.renderer.enabled = false;
				redHalf2.renderer.enabled = true;
				redHalf2.transform.localEulerAngles = new Vector3(0, 0, - currentAng);
			}
		}
	}

	public void SetGUIVisible( bool newState )
	{
		isVisible = newState;
		basePanel.SetActive(newState);
		if (newState)
			redHalf2.renderer.enabled = false;
	}

	public void ClearText()
	{
		text = "";
	}

	public void SetTime ( float value )
	{
		// With timeForShoot 30, a value of 30 gives 0 degrees, 15 gives 180 and 0 gives 360; a
		// value above timeForShoot gives a negative angle, which Update treats as the first half.
		currentAng = (360.0f) * (1.0f - value / GameManagerScript.timeForShoot);
		// "f0" rounds to whole seconds, so 14.6 shows as "15".
		text = value.ToString("f0");
	}
}
