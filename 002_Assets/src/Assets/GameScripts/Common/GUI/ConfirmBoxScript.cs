/*
 * Builds each box at run time from a back field, an optional caption, wrapped text and up to three
 * buttons. The layout comes from a height computed before anything is created, and the box is then
 * registered with WindowManager. The public entry points only choose button labels and whether a
 * header or restore button appears; all of them go through CreateDialogWindow.
 */
using System;
using UnityEngine;

/// <summary>
/// Dialog boxes in the screen center: a message with OK or a question with OK and Cancel.
/// The buttons carry the WindowManager indexes (ButtonOKConfirmBox, ButtonCancelConfirmBox, ButtonRestorePurchase):
/// a click calls WindowManager.CallDelegateForCurrentWindow, which gives the answer to the callback and closes the box.
/// </summary>
public class ConfirmBoxScript : MonoBehaviour
{
	public enum ButtonSet { Yes, YesNo }
	public enum WindowButtonsType { FirstClickSunglePlayer, FreeIsOver, AllEndsPlayed, Congratulations }

	/// <summary>
	/// Set in Awake; only ShowBoxAtScreenCenter needs it, since the other entry points are static.
	/// </summary>
	public static ConfirmBoxScript instance;
	public static GameObject newDialogWindow; // the last box created

	void Awake()
	{
		instance = this;
	}

	public void ShowBoxAtScreenCenter(WindowManager.callBackDelegate callBack, string text, int tag, ButtonSet buttonSet)
	{
		// With ButtonSet.Yes the cancel text is null, so only the OK button is built, and there is
		// never a header.
		CreateDialogWindow(callBack, text, false, Localization.GetText(LocalizibleStrings.StringEtalon.OkButton),
			buttonSet == ButtonSet.YesNo ? Localization.GetText(LocalizibleStrings.StringEtalon.CancelButton) : null, false);
	}

	public static void ShowDialogBoxWithHeader(WindowManager.callBackDelegate callBack, string text, WindowButtonsType buttonsType)
	{
		bool isNeedRestoreButton = Application.platform == RuntimePlatform.IPhonePlayer; // restoring is the App Store's
		// Only FirstClickSunglePlayer and FreeIsOver can show the restore button; Congratulations
		// and any other value get a single OK button.
		switch (buttonsType)
		{
		case WindowButtonsType.FirstClickSunglePlayer:
			CreateDialogWindow(callBack, text, true, Localization.GetText(LocalizibleStrings.StringEtalon.BuyFullGameButton),
				Localization.GetText(LocalizibleStrings.StringEtalon.TryButton), isNeedRestoreButton);
			break;
		case WindowButtonsType.FreeIsOver:
			CreateDialogWindow(callBack, text, true, Localization.GetText(LocalizibleStrings.StringEtalon.BuyButton),
				Localization.GetText(LocalizibleStrings.StringEtalon.CancelButton), isNeedRestoreButton);
			break;
		case WindowButtonsType.AllEndsPlayed:
			CreateDialogWindow(callBack, text, true, Localization.GetText(LocalizibleStrings.StringEtalon.MultiplayerButton),
				Localization.GetText(LocalizibleStrings.StringEtalon.CancelButton), false);
			break;
		default:
			CreateDialogWindow(callBack, text, true, Localization.GetText(LocalizibleStrings.StringEtalon.OkButton), null, false);
			break;
		}
	}

	// an option of the trial is blocked: offer the full game, then let the caller try again
	public static void ShowBuyFullGameToUnblock(Action onUnblock)
	{
		// Cancel does nothing, so onUnblock runs only after the buy button. It then runs whatever
		// purchase result comes back, after the wait box is hidden.
		CreateDialogWindow(delegate(WindowManager.PressedButton pressedButton)
		{
			if (pressedButton == WindowManager.PressedButton.ButtonOk)
			{
				WaitBox.showWaitBox(Localization.GetText(LocalizibleStrings.StringEtalon.PurchasingLabel), false);
				Global.makeFullGamePurchase(delegate(PluginConstants.PurchaseTransactionResult result)
				{
					WaitBox.hideWaitBox();
					onUnblock();
				});
			}
		}, Localization.GetText(LocalizibleStrings.StringEtalon.BuyFullGameMessage), true,
			Localization.GetText(LocalizibleStrings.StringEtalon.BuyFullGameButton), Localization.GetText(LocalizibleStrings.StringEtalon.CancelButton), false);
	}

	static void CreateDialogWindow(WindowManager.callBackDelegate callBack, string text, bool isNeedHeader, string okText, string cancelText, bool isNeedRestoreButton)
	{
		string wrappedText = GFunc.WrapWord(text, 5f, 0.08f, false);
		// Each wrapped row takes 0.35, each button 0.75 and the margins 0.6: two rows with OK and
		// Cancel give 0.6 + 0.7 + 1.5 = 2.8. The row count is read from
		// GFunc.rowCountInLastUseWrapWord just after this wrap.
		float textHeight = 0.35f * GFunc.rowCountInLastUseWrapWord;
		int buttonCount = 1 + (cancelText != null ? 1 : 0) + (isNeedRestoreButton ? 1 : 0);
		float height = 0.6f + textHeight + 0.75f * buttonCount;

		GameObject window = new GameObject("ConfirmBox");
		window.layer = 13;

		GameObject backField = InterfaceBuilder.createBackField("BluField", new Vector2(5.5f, height), new Vector2(0.5f, 0.5f), true, InterfaceBuilder.BackFieldTextureSet.NonTransparent);
		backField.transform.parent = window.transform;

		if (isNeedHeader)
		{
			GameObject caption = InterfaceBuilder.createCaption(Vector3.zero, 5.7f, true, Global.firstColor);
			caption.transform.parent = window.transform;
			caption.transform.localPosition = new Vector3(0f, height / 2, -0.1f);
		}

		GameObject textObject = TextCamera.createTextObject(wrappedText, new Vector2(0f, 0f), 0.08f, Color.white, TextAnchor.MiddleCenter, TextAlignment.Center);
		textObject.transform.parent = window.transform;
		// Positions are measured down from the top edge at height / 2: with height 2.8 the text
		// centre is 1.4 - 0.3 - 0.35 = 0.75.
		textObject.transform.localPosition = new Vector3(0f, height / 2 - 0.3f - textHeight / 2, -0.1f);

		// The first button centre sits half a slot below the text block, as in 1.4 - 0.6 - 0.7 -
		// 0.375 = -0.275. Each later button is 0.75 lower, so the last slot ends at the bottom
		// edge.
		float buttonY = height / 2 - 0.6f - textHeight - 0.375f;
		AddButton(window, okText, WindowManager.ButtonOKConfirmBox, buttonY);
		if (cancelText != null)
		{
			buttonY -= 0.75f;
			AddButton(window, cancelText, WindowManager.ButtonCancelConfirmBox, buttonY);
		}
		if (isNeedRestoreButton)
		{
			// Placed one slot below the last button, which is the cancel one when present.
			AddButton(window, Localization.GetText(LocalizibleStrings.StringEtalon.RestoringPurchases), WindowManager.ButtonRestorePurchase, buttonY - 0.75f);
		}

		window.transform.position = new Vector3(0f, 0f, -1.5f);
		// Overwritten by every new box, so it only points at the latest.
		newDialogWindow = window;
		// Registered last, after all children exist, with the callback that receives the pressed
		// button.
		WindowManager.RegisterNewWindow(window, callBack);
	}

	static void AddButton(GameObject window, string text, int buttonIndex, float y)
	{
		// Every button uses the same prefab, which must carry GUIIndexButtonScript and a child
		// TextMesh. The index set below is what WindowManager reports.
		GameObject button = (GameObject)Instantiate(Resources.Load("Prefabs/LogoutDialog/Cancel"));
		button.transform.parent = window.transform;
		button.transform.localPosition = new Vector3(0f, y, -0.1f);
		button.GetComponent<GUIIndexButtonScript>().index = buttonIndex;
		button.GetComponentInChildren<TextMesh>().text = text;
	}
}
