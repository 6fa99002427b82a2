/*
 * Registers this object's camera as the shared static text camera, sizes it and adds the
 * ScreenShot component to it. It then creates text prefab instances placed at screen coordinates
 * on that camera's near plane.
 */
using UnityEngine;

public class TextCamera : MonoBehaviour
{
	public static Camera textCameraComponent;
	
	GameObject Screenshot;

	public void Awake()
	{
		// With no camera on the GameObject nothing is registered, and textCameraComponent stays
		// unset for the static helpers below.
		if (camera)
		{
			textCameraComponent = camera;
			textCameraComponent.gameObject.AddComponent<ScreenShot>();
			// Half the visible width is size times aspect, so the view is fixed at 6.75 world
			// units wide; at a 16:9 aspect the size comes out near 1.9.
			textCameraComponent.orthographicSize = 3.375f/textCameraComponent.aspect;	
			InterfaceBuilder.inicializeNormalizeData();
		}
	}

	
	public static Vector3 getWorldVector3(float xScreen, float yScreen)
	{
		return textCameraComponent.ScreenToWorldPoint(new Vector3(xScreen, yScreen, textCameraComponent.nearClipPlane));
	}

	public static GameObject createTextObject(string text, Vector2 screenPosition, float characterSize, Color textColor, TextAnchor anchor, TextAlignment textAlignment)
	{
		GameObject textObj = Instantiate(Resources.Load("Prefabs/TextTeplate")) as GameObject;
			
		textObj.name = text;

		HotLocalize localizeComponent = textObj.GetComponent<HotLocalize>();
		localizeComponent.inicialize();

		TextMesh tm = textObj.GetComponent<TextMesh>();
		tm.text = text;
		tm.anchor = anchor;
		tm.alignment = textAlignment;
		tm.characterSize = characterSize;
		textObj.renderer.material.color = textColor;

		// Awake must have set textCameraComponent first; the text sits on the near clip plane
		// under the given screen point.
		textObj.transform.position = getWorldVector3(screenPosition.x, screenPosition.y);

		return textObj;
	}
}
