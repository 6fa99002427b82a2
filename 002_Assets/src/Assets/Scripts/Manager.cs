/*
 * Keeps a stack of modal windows in two parallel static lists. The last entry is the visible top,
 * and a null callback marks a window that expects no answer. A new window hides or replaces the
 * top, and closing the top runs its callback, destroys it and shows the window beneath. The mobile
 * back button goes through OnBackPressed, which handles the first matching state in a fixed order:
 * wait box, invitation, window stack, user list, queue, menus, and finally the exit prompt.
 */
using UnityEngine;
using System.Collections.Generic;
using static LocalizibleStrings;

public class WindowManager
{
	#region System methods for subwindow

	public delegate void callBackDelegate( PressedButton pressedButton ) ;

    /// <summary>
    /// Yes, YES, ButtonYes and Button0 are aliases of ButtonOk with the same value 0, so a callback
    /// cannot tell them apart.
    /// </summary>
    public enum PressedButton
    {
        ButtonOk,
        ButtonCancel,
        ButtonAdditional, None, Yes = ButtonOk, YES = ButtonOk, ButtonYes = ButtonOk, Button0 = ButtonOk
    }
	
	/// <summary>
	/// activeWindows and windowsDelegats must stay the same length with matching indices; every
	/// method here adds to or removes from both together.
	/// </summary>
	public static List<GameObject> activeWindows = new List<GameObject>();
	public static List<callBackDelegate> windowsDelegats = new List<callBackDelegate>();

    public static void RegisterNewWindow(GameObject newWindow, callBackDelegate windowDelegate)
    {
        // A top window without a callback is destroyed and dropped, so it is replaced rather than
        // stacked. One with a callback is only hidden, and it comes back when the new window
        // closes.
        if (activeWindows.Count > 0)
        {
            if (windowsDelegats[windowsDelegats.Count - 1] == null)
            {
                GameObject.Destroy(activeWindows[activeWindows.Count - 1]);
                activeWindows.RemoveAt(activeWindows.Count - 1);
                windowsDelegats.RemoveAt(windowsDelegats.Count - 1);
            }
            else
            {
                activeWindows[activeWindows.Count - 1].SetActive(false);
            }
        }

        windowsDelegats.Add(windowDelegate);
        activeWindows.Add(newWindow);
    }

    /// <summary>
    /// The index must be valid. After removal, whichever window is now last is reactivated, even
    /// when the removed index was not the top.
    /// </summary>
    public static void ReleaseCurrentWindow(int removedIndex)
	{
		GameObject.Destroy(activeWindows[removedIndex]);
		activeWindows.RemoveAt(removedIndex);		
		windowsDelegats.RemoveAt(removedIndex);
		
		if (activeWindows.Count > 0)
		{
			activeWindows[activeWindows.Count - 1].SetActive(true);
		}
	}
	
	public static void CallDelegateForCurrentWindow( PressedButton pressedButton )
	{
		// The index is taken before the callback runs, so if the callback registers another
		// window, the original one is still the one released and the new window becomes the
		// reactivated top. With empty lists the index is -1, but both guards skip.
		int removedIndexInArray = windowsDelegats.Count - 1;
		
		if (windowsDelegats.Count > 0 && windowsDelegats[removedIndexInArray] != null)
		{
			windowsDelegats[removedIndexInArray](pressedButton) ;
		}
		
		if (activeWindows.Count > 0)
		{
			ReleaseCurrentWindow(removedIndexInArray) ;
		}
	}
	
	/// <summary>
	/// Returns true as soon as any stacked window, not only the top, has a callback.
	/// </summary>
	public static bool IsExistWindowWithNeedAnswer()
	{
		for (int windowIndex = 0; windowIndex < windowsDelegats.Count; windowIndex++)
		{
			if (windowsDelegats[windowIndex] != null)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public static void ReleaseWindowsWithoutCallback()
	{
		for (int windowIndex = 0; windowIndex < windowsDelegats.Count; windowIndex++)
		{
			if (windowsDelegats[windowIndex] == null)
			{
				GameObject.Destroy(activeWindows[windowIndex]);
				activeWindows.RemoveAt(windowIndex);		
				windowsDelegats.RemoveAt(windowIndex);	
				// Stepping back after a removal makes the loop re-check the element that slid into
				// this slot.
				windowIndex--;
			}
		}
	}
	
	public static void ReleaseAllWindows()
	{		
		// The paired decrement and increment keep the index at 0, so each pass destroys the first
		// window until the list is empty; no callbacks are invoked.
		for (int windowIndex = 0; windowIndex < activeWindows.Count; windowIndex--, windowIndex++)
		{
			GameObject.Destroy(activeWindows[windowIndex]);
			activeWindows.RemoveAt(windowIndex);		
			windowsDelegats.RemoveAt(windowIndex);	
		}
	}
	
	public static void ChangeCurrentWindowVisibility( bool isVisible )
	{
		if (activeWindows.Count > 0)
		{
			// A destroyed GameObject compares equal to null in Unity, so a top window destroyed
			// elsewhere is popped here instead of shown or hidden; only one such entry is removed
			// per call.
			if ( activeWindows[activeWindows.Count - 1] != null )
			{
				activeWindows[activeWindows.Count - 1].SetActive(isVisible);
			}
			else
			{
				activeWindows.RemoveAt(activeWindows.Count - 1);		
				windowsDelegats.RemoveAt(windowsDelegats.Count - 1);
			}
		}
	}

    #endregion

    public static int ButtonOKConfirmBox = 200, ButtonCancelConfirmBox = 201, ButtonLogout = 202, ButtonCancelLogout = 203;
    public static int ButtonRestorePurchase = 204;

    public const int BUTTON_EXPAND_INVITE_RUBRIC = 110;

    public static void OnBackPressed()//evented on press of mobile back button
    {
        // While the wait box is up, the back button does nothing at all.
        if (WaitBox.isWaitBoxShowed)
        {
            return;
        }

        if (InvitePanel.isInvitationShowed)
        {
			// Rejects the pending invitation by RPC to the inviter with this player's name and 0.
			// It then restores the choose-team controls that match whether the player was Online
			// or in the queue.
			MasterNetwork.photonView.RPC("onInvitationReject", MasterNetwork.inviterPlayer, new object[]{PhotonNetwork.playerName, 0});
			InvitePanel.CloseInviteDialog();
			
            if (ExtendedUser.mainUser.onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.Online)
            {
                ChooseTeamInterfaceScript.choiseInterface.SetActive(true);
                ChooseTeamInterfaceScript.quickPlayButton.SetActive(true);
                ChooseTeamInterfaceScript.usersButton.SetActive(true);
                ChooseTeamInterfaceScript.stonesSwitch.SetActive(true);
                ChooseTeamInterfaceScript.endsSwitch.SetActive(true);
            }
            if (ExtendedUser.mainUser.onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.InQueue)
            {
                ChooseTeamInterfaceScript.findOpponentArea.SetActive(true);
                ChooseTeamInterfaceScript.cancelRandomModeButton.SetActive(true);
            }
            
        }
        else if (activeWindows.Count > 0)
        {
            // Back acts as Cancel on the top window: its callback runs with ButtonCancel, and then
            // the window is closed.
            CallDelegateForCurrentWindow(PressedButton.ButtonCancel);
        }
        else if (ChooseTeamInterfaceScript.scroll != null && ChooseTeamInterfaceScript.scroll.isListShowed)
        {
            ChooseTeamInterfaceScript.hideUserList();
        }
        else if (ExtendedUser.mainUser.onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.InQueue)
        {
            MasterNetwork.isRandomInviteSended = false;
            // Random.value lies in 0..1, so the next random invite waits between 0 and 1.5
            // seconds.
            MasterNetwork.delayBeforeCanSendRandomInvite = Random.value * 1.5f;

            // Leaving the queue sets the status back to Online and clears the invite state before
            // the random-mode interface is switched off.
            ExtendedUser.UpdatePlayerStatus(PhotonNetwork.playerName, ExtendedUser.OnlinePlayerStatus.Online, ChooseTeamInterfaceScript.setNetworkConnectionState, null);
            MasterNetwork.invitedPlayerName = "";
            MasterNetwork.isNeedWaitOtherPlayerConfirm = false;

            ChooseTeamInterfaceScript.toogleOffRandomInterface();
        }
        else if (InterfaceBuilder.currentMenuState == InterfaceBuilder.MenuState.SettingsMenu || InterfaceBuilder.currentMenuState == InterfaceBuilder.MenuState.StatisticMenu
                    || InterfaceBuilder.currentMenuState == InterfaceBuilder.MenuState.HelpMenu)
        {
			// Settings are saved before returning to the main menu from the settings, statistics
			// or help menus.
			Global.SaveGameSetting();
			InterfaceBuilder.loadMenu(InterfaceBuilder.MenuState.MainMenu);
        }
		else if (InterfaceBuilder.currentMenuState == InterfaceBuilder.MenuState.ChooseTeamSingleMenu || InterfaceBuilder.currentMenuState == InterfaceBuilder.MenuState.ChooseTeamNetworkMenu)
        {
            GameInterfaceScript.onMenuButtonClick();
        }
        else if (InterfaceBuilder.currentMenuState == InterfaceBuilder.MenuState.InGame)
        {
            if (Global.gameMode != GameMode.Multiplayer)
            {
				GameInterfaceScript.onMenuButtonClick();
			}
			else if (GameManagerScript.instance.gameState == GameState.EndPlay)
			{
				// In a finished multiplayer game the room is left after a 0.1 delay; during play a
				// Yes/No confirmation is shown instead.
				MasterNetwork.leaveCurrentRoom(0.1f);
			}
			else
			{
				ConfirmBoxScript.instance.ShowBoxAtScreenCenter(OnMouseClick.confirmExitFromGameDelegate, Localization.GetText(StringEtalon.LeaveGame), 0, ConfirmBoxScript.ButtonSet.YesNo);	
			}
        }
        else
        {
			// Fallback for any other menu state: ask whether to quit the application.
			BaseFunctions.ShowDialog("Curling3D", Localization.GetText(StringEtalon.ExitQuestion), 
			                         "Cancel", "Ok", 
									 OnExitDialogClickDelegate);
        }
    }

    public static void OnExitDialogClickDelegate( BaseFunctions.DialogResult clickedButton)
    {
        // secondButton is the button labelled "Ok", the second label passed to ShowDialog in
        // OnBackPressed.
        if (clickedButton == BaseFunctions.DialogResult.secondButton)
        {
            Application.Quit();
        }
    }
}
