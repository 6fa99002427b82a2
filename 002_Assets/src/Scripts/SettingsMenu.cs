/*
 * Builds the settings panel from prefabs once and reactivates it on later calls, then sets each
 * switcher to the current global value. Switch handlers return true only after writing the new
 * value to Global; otherwise they return false and defer. When a save exists, a handler remembers
 * the clicked button, shows a yes/no box, and SettingsConfirmDelegate deletes the save on yes and
 * replays that click so the handler runs again. End and stone counts above the first option are
 * gated on the full game or the video unlock in AdProcessor.
 */
using UnityEngine;

public class SettingsMenu : MonoBehaviour 
{

	public static SettingsMenu instance;

	SettingsButtonSwitcher colorSwitcher;
	SettingsButtonSwitcher endSwitcher;
	SettingsButtonSwitcher stoneCountSwitcher;
	SettingsButtonSwitcher difficultSwitcher;

    /// <summary>
    /// The button whose click is replayed after the player confirms; it is cleared after every
    /// answer.
    /// </summary>
    ButtonDelegate confirmDelegateButton;

	#region init
	public static void Create()
	{
		// A second call only shows the existing panel again, so its switchers keep whatever state
		// they had.
		if (instance != null)
		{
			instance.gameObject.SetActive(true);
			return;
		}

		GameObject	gb;
		GameObject	go = new GameObject("Settings");
			
		instance = go.AddComponent<SettingsMenu>();
		go.layer = 13;
		
		gb = InterfaceBuilder.createCaption(new Vector3(0, 0, -0.1f), 5.2f,
		                             false, Global.firstColor);
		gb.transform.parent = go.transform;


        gb = InterfaceBuilder.createBackField("BlueField",
		                                      new Vector2(3.4f, 5.5f),
		                                      new Vector2(0.5f, 1f),
		                                      true,
		                                      InterfaceBuilder.BackFieldTextureSet.Transparent);
		gb.transform.parent = go.transform;

		InterfaceBuilder.createSwitchBlock(go.transform, "Prefabs/Settings/SettingsColors",
		                                   new Vector3(-0.2f, -0.7f, -0.1f),
		                                   out instance.colorSwitcher,
		                                   new ButtonDelegate.callBackDelegate(instance.OnColorSwitch));
		
		InterfaceBuilder.createSwitchBlock(go.transform, "Prefabs/Settings/SettingsEndsRed",
		                                   new Vector3(-0.2f, -1.5f, -0.1f),
		                                   out instance.endSwitcher,
		                                   new ButtonDelegate.callBackDelegate(instance.OnEndsCountSwitch));
		
		InterfaceBuilder.createSwitchBlock(go.transform, "Prefabs/Settings/SettingsStonesRed",
		                                   new Vector3(-0.2f, -2.3f, -0.1f),
		                                   out instance.stoneCountSwitcher,
		                                   new ButtonDelegate.callBackDelegate(instance.OnStoneCountSwitch));

		InterfaceBuilder.createSwitchBlock(go.transform, "Prefabs/Settings/SettingsDifficult",
		                                   new Vector3(-0.2f, -3.1f, -0.1f),
		                                   out instance.difficultSwitcher,
		                                   new ButtonDelegate.callBackDelegate(instance.OnDifficultySwitch));
		
		gb = Instantiate(Resources.Load("Prefabs/Settings/SettingsSliderMusic")) as GameObject;
		gb.transform.parent = go.transform;
		gb.transform.localPosition = new Vector3(-0.2f, -3.9f, -0.1f);
		gb.GetComponent<SliderProcessor>().inicialize(Global.musicGain);
		
		gb = Instantiate(Resources.Load("Prefabs/Settings/SettingsSliderSFX")) as GameObject;
		gb.transform.parent = go.transform;
		gb.transform.localPosition = new Vector3(-0.2f, -4.7f, -0.1f);
		gb.GetComponent<SliderProcessor>().inicialize(Global.sfxGain);

		gb = Instantiate(Resources.Load("Prefabs/Settings/BackButton")) as GameObject;
		gb.transform.parent = go.transform;
		gb.transform.localPosition = new Vector3(0.65f, -5.6f, -0.1f);
		
		go.transform.position = new Vector3(0, 1.6f, 0);


        instance.colorSwitcher.switchToButton((int)Global.firstColor);
        // End counts 4, 6, 8, 10 map to positions 0 to 3, so 8 ends gives (8 - 4) / 2 = 2; stones
        // 4, 6, 8 map the same way to 0 to 2.
        instance.endSwitcher.switchToButton((Global.endCount - 4)/2);
        instance.stoneCountSwitcher.switchToButton((Global.stoneCount - 4)/2);
        instance.difficultSwitcher.switchToButton((int)Global.difficultyLevel);
	}
	#endregion

	#region delegates
	public bool OnColorSwitch(int buttonIndex)
	{
        if (Global.ExistSave())
        {
            confirmDelegateButton = OnMouseClick.instance.lastDelegateButton;
            ConfirmBoxScript.instance.ShowBoxAtScreenCenter(new WindowManager.callBackDelegate(SettingsConfirmDelegate),
                 Localization.GetInstance().GetText("SettingMenu_ConfirmForChange"), buttonIndex,
                 ConfirmBoxScript.ButtonSet.YesNo);
            return false;
        }
        
        Global.firstColor = (StoneColor)buttonIndex;
        // The second color is picked anew each time the first color changes.
        Global.SetRandomSecondColor();

        return true;
	}

    public bool OnEndsCountSwitch(int buttonIndex)
    {
        // Options beyond the first are locked unless the full game is owned or a video has
        // unlocked them.
        if (buttonIndex > 0 && !Global.isFullGame && AdProcessor.is_blocked)
        {
            confirmDelegateButton = OnMouseClick.instance.lastDelegateButton;
            // After the unlock prompt closes, the handler runs again only if the lock is gone, and
            // the switcher is moved by hand because the first call returned false.
            ConfirmBoxScript.ShowBuyFullGameToUnblock(delegate()
            {
                Debug.Log("blocked: " + AdProcessor.is_blocked);
                if (!AdProcessor.is_blocked)
                {
                    if (OnEndsCountSwitch(buttonIndex))
                    {
                        endSwitcher.switchToButton(buttonIndex);
                    }
                }
            });
            return false;
        }

        if (Global.ExistSave())
        {
            // Keeps a button already remembered by the unlock branch above, so the later replay
            // targets the original switch button.
            if (confirmDelegateButton == null)
            {
                confirmDelegateButton = OnMouseClick.instance.lastDelegateButton;
            }

            ConfirmBoxScript.instance.ShowBoxAtScreenCenter(new WindowManager.callBackDelegate(SettingsConfirmDelegate),
                 Localization.GetInstance().GetText("SettingMenu_ConfirmForChange"), buttonIndex,
                 ConfirmBoxScript.ButtonSet.YesNo);
            return false;
        }

        int[] t_ends = new int[4] { 4, 6, 8, 10 };
		// Out-of-range indices go to the nearest end, so index 5 clamps to 3 and gives 10 ends.
		Global.endCount = t_ends[Mathf.Clamp(buttonIndex, 0, 3)];
		return true;
	}

    public bool OnStoneCountSwitch(int buttonIndex)
    {
        if (buttonIndex > 0 && !Global.isFullGame && AdProcessor.is_blocked)
        {
            confirmDelegateButton = OnMouseClick.instance.lastDelegateButton;
            ConfirmBoxScript.ShowBuyFullGameToUnblock(delegate()
            {
                if (!AdProcessor.is_blocked)
                {
                    if (OnStoneCountSwitch(buttonIndex))
                    {
                        stoneCountSwitcher.switchToButton(buttonIndex);
                    }
                }
            });
            return false;
        }

        if (Global.ExistSave())
        {
            if (confirmDelegateButton == null)
            {
                confirmDelegateButton = OnMouseClick.instance.lastDelegateButton;
            }
            
            ConfirmBoxScript.instance.ShowBoxAtScreenCenter(new WindowManager.callBackDelegate(SettingsConfirmDelegate),
                 Localization.GetInstance().GetText("SettingMenu_ConfirmForChange"), buttonIndex,
                 ConfirmBoxScript.ButtonSet.YesNo);
            return false;
        }

        int[] t_stones = new int[3] { 4, 6, 8};
		Global.stoneCount = t_stones[Mathf.Clamp(buttonIndex, 0, 2)];
		return true;
	}

	public bool OnDifficultySwitch(int buttonIndex)
	{

        if (Global.ExistSave())
		{
            confirmDelegateButton = OnMouseClick.instance.lastDelegateButton;
            ConfirmBoxScript.instance.ShowBoxAtScreenCenter(new WindowManager.callBackDelegate(SettingsConfirmDelegate),
                 Localization.GetInstance().GetText("SettingMenu_ConfirmForChange"), buttonIndex,
                 ConfirmBoxScript.ButtonSet.YesNo);
            return false;
        }
		Global.difficultyLevel = (DifficultyLevel)buttonIndex;
		return true;
	}

    private void SettingsConfirmDelegate(WindowManager.PressedButton pressedButton)
    {
        // Only the first button deletes the save; replaying the click runs the switch handler
        // again with the save removed.
        if (pressedButton == WindowManager.PressedButton.Button0)
        {
            Global.DeleteSave();

            if (confirmDelegateButton != null)
            {
                confirmDelegateButton.processClick();
            }
        }

        confirmDelegateButton = null;
    }
    #endregion
}
