/*
 * Connects a clickable button to its owner through index-based callbacks. A click plays a sound
 * and calls callBack. A true result switches the optional SettingsButtonSwitcher to this button,
 * while processSelect forwards the index and ignores the result.
 */
using UnityEngine;

public class ButtonDelegate : MonoBehaviour {

	public int buttonIndex;
	public Renderer rn_on;
	public Renderer rn_off;
	
	public delegate bool callBackDelegate(int index);
	public callBackDelegate callBack; 
	
	public callBackDelegate selectDelegate;

	public SettingsButtonSwitcher buttonSwitcher;

	public void processSelect(){
		if (selectDelegate != null) {
			selectDelegate(buttonIndex);
		}
	}

	public void processClick(){
		
		SoundManager.GetInstance().PlaySound("Sounds/click", AudioSourceType.Sound, false);

		if (callBack != null) {
			if(callBack(buttonIndex)){
				if(buttonSwitcher != null){
					buttonSwitcher.switchToButton(buttonIndex);
				}
			}
		}
	}
}
