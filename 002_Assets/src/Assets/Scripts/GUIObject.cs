using UnityEngine;
using System.Collections.Generic;

// Base of the screen-space interface objects (legacy GUITexture panels): a rect in pixels, the GUITexture objects it created and their visibility
public class GUIObject : MonoBehaviour
{
	public Rect guiRect;
	public bool isVisible = true;
	protected List<GameObject> guiObjects = new List<GameObject>();

	public virtual void Awake()
	{
		if (gameObject.guiTexture)
			guiRect = gameObject.guiTexture.pixelInset;
	}

	public virtual void Start()
	{
		UpdateRect();
	}

	// screen fractions to pixels
	public float GetX(float x)
	{
		return x * Screen.width;
	}

	public float GetY(float y)
	{
		return y * Screen.height;
	}

	// a width fraction of the 4:3 screen the panels were drawn for, whatever the real screen width
	public float GetTrueX(float x)
	{
		return x * Screen.height * 4f / 3f;
	}

	public void SetGuiRect(Rect rect)
	{
		guiRect = new Rect(GetX(rect.x), GetY(rect.y), GetX(rect.width), GetY(rect.height));
	}

	public void UpdateRect()
	{
		if (gameObject.guiTexture)
			gameObject.guiTexture.pixelInset = guiRect;
	}

	public GameObject CreateObjectWithGUITexture(string objectName, Texture texture, float depth)
	{
		GameObject guiObject = new GameObject(objectName);
		guiObject.transform.parent = transform;
		guiObject.transform.position = new Vector3(0f, 0f, depth);
		guiObject.AddComponent<GUITexture>().texture = texture;
		guiObjects.Add(guiObject);
		return guiObject;
	}

	public virtual void SetGUIVisible(bool isVisible)
	{
		this.isVisible = isVisible;
		if (gameObject.guiTexture)
			gameObject.guiTexture.enabled = isVisible;
		foreach (GameObject guiObject in guiObjects)
			guiObject.guiTexture.enabled = isVisible;
	}
}
