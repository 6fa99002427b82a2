/*
 * Fades a help row's material alpha by its world y, so rows vanish at the top and bottom of a band
 * derived from getRealSizeY(0.4f). Update does this only while isVisible is true.
 */
using UnityEngine;

public class HelpMenuRow : MonoBehaviour {

	Transform rowTransform;
	Renderer rowRenderer;
	
	bool isVisible = true;
	
	void Awake () {
		rowTransform = transform;
		rowRenderer = renderer;
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(isVisible == true)
		{
		// With H = getRealSizeY(0.4f): transparent above H - 0.1, fading in over the 0.3 units
		// below, and opaque down to -H + 0.7. Below that it fades out to -H + 0.4 and is
		// transparent beneath. With H = 2, y 1.75 gives alpha 0.5.
		if(rowTransform.position.y > InterfaceBuilder.getRealSizeY(0.4f) - 0.1f){
			rowRenderer.material.color = new Color(1,1,1,0);
		}else
		if(rowTransform.position.y > InterfaceBuilder.getRealSizeY(0.4f) - 0.4f && rowTransform.position.y < InterfaceBuilder.getRealSizeY(0.4f) - 0.1f){
			rowRenderer.material.color = new Color(1, 1, 1, (InterfaceBuilder.getRealSizeY(0.4f) - 0.1f - rowTransform.position.y) / 0.3f);
		}else		
		if(rowTransform.position.y < InterfaceBuilder.getRealSizeY(0.4f) - 0.4f && rowTransform.position.y > -InterfaceBuilder.getRealSizeY(0.4f) + 0.7f){
			rowRenderer.material.color = new Color(1,1,1,1);
		}else
		if(rowTransform.position.y < -InterfaceBuilder.getRealSizeY(0.4f) + 0.7f && rowTransform.position.y > -InterfaceBuilder.getRealSizeY(0.4f) + 0.4f){
			rowRenderer.material.color = new Color(1, 1, 1, (-InterfaceBuilder.getRealSizeY(0.4f) + 0.4f - rowTransform.position.y) / -0.3f);
		}else
		if(rowTransform.position.y < -InterfaceBuilder.getRealSizeY(0.4f) + 0.4f){
			rowRenderer.material.color = new Color(1,1,1,0);
		}
		}
	}
	
	void OnBecomeVisible () {
		isVisible = true;
	}
	
	void OnBecomeInvisible () {
		isVisible = false;
	}
}
