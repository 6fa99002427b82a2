/*
 * Drags an object vertically with the mouse and lets it coast with decaying speed after release.
 * The static OnMouseClick resets the shared static drag state and starts a drag. Each Update then
 * moves the transform by the frame's mouse delta, converted to world units. On release, the
 * coasting speed shrinks every frame, and the object is pulled back between zero and the absolute
 * InterfaceBuilder.currentHeight.
 */
using UnityEngine;

public class HelpSlider : MonoBehaviour
{
	public static bool isMouseClicked = false;
	public Transform objectTransform = null;
	public static float offsetDistance = 0f;
	public static float lastOffsetValue = 0f;
	public static float scrollingSpeed = 0f;
	public static bool isNeedMoving = false;
	public static bool isNeedFastStop = false;
	
	void Start()
	{
		objectTransform = transform;
	}
	
	public static void OnMouseClick()
	{
		isMouseClicked = true;
		offsetDistance = 0f;
		isNeedMoving = false;
		lastOffsetValue = 0f;
		scrollingSpeed = 0f;
	}
	
	void Update()
	{
		if (isMouseClicked)
		{
			float mouseMovingOffset
					= (InterfaceBuilder.mainCameraComponent.ScreenToWorldPoint(new Vector3(0f, MouseInput.clickInfo[0].deltaFrameMousePositionY, 0f)) - InterfaceBuilder.mainCameraComponent.ScreenToWorldPoint(new Vector3(0, 0, 0))).y;
			offsetDistance += mouseMovingOffset;
			// Movement starts only once the accumulated drag exceeds 0.1 world units, so a small
			// jitter during a click does not scroll.
			if (!isNeedMoving && Mathf.Abs(offsetDistance) > 0.1f)
			{
				isNeedMoving = true;
			}
			if (isNeedMoving)
			{
				objectTransform.localPosition += new Vector3(0f, mouseMovingOffset, 0f);
			}
			
			if (MouseInput.clickInfo[0].isMouseButtonUp && isNeedMoving)
			{
				isMouseClicked = false;
				isNeedMoving = false;
				isNeedFastStop = false;
				// This equals the sum of the last two frame offsets: 0.04 then 0.06 gives 0.1.
				scrollingSpeed = ((lastOffsetValue + mouseMovingOffset) / 2f) * 2f;
			}
			
			lastOffsetValue = mouseMovingOffset;

			if (objectTransform.localPosition.y < -3f)
			{
				// This hard limit applies while dragging, and it also resets x and z to 0.
				objectTransform.localPosition = new Vector3(0, -3f, 0);
			}
			else if (objectTransform.localPosition.y > Mathf.Abs(InterfaceBuilder.currentHeight))
			{
				objectTransform.localPosition = new Vector3(0, Mathf.Abs(InterfaceBuilder.currentHeight), 0);
			}
		}
		else
		{
			if (scrollingSpeed > 0.02f || scrollingSpeed < -0.02f)
			{
				// At a speed of 0.1 and a 0.02 s frame, the object moves 0.08 units.
				objectTransform.localPosition += new Vector3(0f, scrollingSpeed * Time.deltaTime * 40f);
				
				if (objectTransform.localPosition.y < -1.5f || objectTransform.localPosition.y > Mathf.Abs(InterfaceBuilder.currentHeight)) {
					scrollingSpeed = 0f;
				}
				if (isNeedFastStop) {
					// The stronger damping applies once the object has drifted out of range.
					scrollingSpeed *= 0.7f;
				} else {
					scrollingSpeed *= 0.9f;
				}
			}
			else
			{
				isNeedFastStop = false;
				scrollingSpeed = 0f;
			}

			if (objectTransform.localPosition.y < -0.1f)
			{
				isNeedFastStop = true;
				// The object moves back at 5 units per second until it is above -0.1.
				objectTransform.localPosition += new Vector3(0, 1f * Time.deltaTime * 5f, 0);
			}
			else if (objectTransform.localPosition.y > Mathf.Abs(InterfaceBuilder.currentHeight))
			{
				isNeedFastStop = true;
				objectTransform.localPosition -= new Vector3(0, 1f * Time.deltaTime * 5f, 0);
			}
		}
	}
}
