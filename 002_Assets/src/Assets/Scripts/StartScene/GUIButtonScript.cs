using UnityEngine;

// Screen-space (GUITexture) button: OnClick when the finger is lifted over its rect
public abstract class GUIButtonScript : GUIObject
{
	private bool pressed = false;
	private Vector3 lastMousePosition;

	public void Update()
	{
		if (Input.anyKey)
		{
			lastMousePosition = Input.mousePosition;
			pressed = true;
		}
		else if (pressed)
		{
			pressed = false;
			if (isVisible && guiRect.Contains(lastMousePosition))
				OnClick();
		}
	}

	public abstract void OnClick();
}
