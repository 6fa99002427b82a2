/*
 * Drives a drag slider that sets music or sound-effect volume. While the slider is pressed, Update
 * maps the pointer's world x to a value from 0 to 1. setSliderPosition then moves the knob,
 * stretches the fill tile, and writes the value to Global and SoundManager. checkVisibilityParts
 * shows or hides the end pieces each frame. inicialize must run before Start to keep its value;
 * otherwise Start sets the slider to full.
 */
using UnityEngine;

public class SliderProcessor : MonoBehaviour {
	public enum SliderType
	{
		SFX,
		Music
	}
	
	public SliderType type;

	public Transform startObject;
	public Transform endObject;

	public Transform tileObject;
	public Transform sliderObject;

	private bool isSliderClicked = false;

	private bool isInicialized = false;

	/// <summary>
	/// startPosition and endPosition are the world x positions that map to 0 and 1.
	/// </summary>
	private float startPosition = -1.0f;

	private float endPosition = 1.35f;

	private float currentPosition = 1.0f;

	public void onClick()
	{
		isSliderClicked = true;
	}
	
	/// <summary>
	/// Expects newPosition in the range 0 to 1. The knob x comes from GFunc.LerpFloat between 0.805
	/// and -1.55, and the tile is scaled to 91 times the value.
	/// </summary>
	public void setSliderPosition(float newPosition)
	{
		currentPosition = newPosition;

		sliderObject.localPosition = new Vector3(GFunc.LerpFloat(0.805f, -1.55f, newPosition), sliderObject.localPosition.y, sliderObject.localPosition.z);

		tileObject.localScale = new Vector3(91.0f * newPosition, 1, 1);
		
		if (type == SliderType.Music)
		{
			Global.musicGain = newPosition;

			SoundManager.GetInstance().SetVolume(Global.musicGain, AudioSourceType.Music);
		}
		else if (type == SliderType.SFX)
		{
			Global.sfxGain = newPosition;

			SoundManager.GetInstance().SetVolume(Global.sfxGain, AudioSourceType.Sound);
		}
	}

	public void checkVisibilityParts()
	{
		// Exact comparisons work for drags past either end, because processClick passes literal 0
		// and 1 there.
		if (currentPosition == 0)
		{
			if (startObject.gameObject.activeInHierarchy == true)
			{
				startObject.gameObject.SetActive(false);
			}

			if (tileObject.gameObject.activeInHierarchy == true)
			{
				tileObject.gameObject.SetActive(false);
			}

			if (endObject.gameObject.activeInHierarchy == true)
			{
				endObject.gameObject.SetActive(false);
			}
		}
		else if (currentPosition == 1.0f)
		{
			// At full volume the start piece is left as it is.
			if (endObject.gameObject.activeInHierarchy == false)
			{
				endObject.gameObject.SetActive(true);
			}

			if (tileObject.gameObject.activeInHierarchy == false)
			{
				tileObject.gameObject.SetActive(true);
			}
		}
		else
		{
			if (startObject.gameObject.activeInHierarchy == false)
			{
				startObject.gameObject.SetActive(true);
			}

			if (endObject.gameObject.activeInHierarchy == true)
			{
				endObject.gameObject.SetActive(false);
			}

			if (tileObject.gameObject.activeInHierarchy == false)
			{
				tileObject.gameObject.SetActive(true);
			}
		}
	}

	void Update()
	{
		if (isSliderClicked == true)
		{
			processClick();

			// The frame on which the button is released is still processed, so the final pointer
			// position is applied.
			if (MouseInput.clickInfo[0].isMouseButtonUp == true)
			{
				isSliderClicked = false;
			}
		}
		checkVisibilityParts();
	}

	public void processClick()
	{
		Vector3 worldPosition = TextCamera.textCameraComponent.ScreenToWorldPoint(new Vector3(MouseInput.clickInfo[0].curentMousePositionX, MouseInput.clickInfo[0].curentMousePositionY, 0.0f));

		if (worldPosition.x < startPosition)
		{
			setSliderPosition(0.0f);
		}
		else if (worldPosition.x > endPosition)
		{
			setSliderPosition(1.0f);
		}
		else
		{
			// For example, world x 0.175 gives (0.175 + 1.0) / 2.35 = 0.5.
			setSliderPosition((worldPosition.x - startPosition) / (endPosition - startPosition));
		}
	}

	public void inicialize(float sliderPosition)
	{
		isInicialized = true;

		setSliderPosition(sliderPosition);
	}

	void Start()
	{
		if (isInicialized == false)
		{
			setSliderPosition(1.0f);
		}
	}
}
