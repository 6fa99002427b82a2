/*
 * Builds a modal dialog with the subscription account name, the paid or trial expiration date
 * coloured by the time left, an optional restore note on iPhone, and an OK button. It hides the
 * team choice interface and registers the dialog with WindowManager, whose callback
 * subscriptionInfoDelegate restores that interface on OK. Elements are stacked downward at fixed
 * offsets from the top edge, backFieldSizeY / 2. In Korean, Japanese, Portuguese and German an
 * extra phrase line is added: it pushes every element below it down by 0.4 and makes the
 * background 0.4 taller.
 */
using System;
using UnityEngine;
public class SubscriptionInfoDialog : MonoBehaviour {

	public static void  CreateSubscriptionInfoDialog  (){
		BaseFunctions.WinLog("SUBSCRIPTIONDIALOG CREATED");
		
		// Background height in world units. It grows to 4.4 for the languages that need the extra
		// line.
		float backFieldSizeY = 4.0f;

        // Extra downward shift for every element below the extra phrase line.
        float needForSpeStatus = 0f;
        bool needLocalization = false;
        if (Localization.currentLanguage == Language.Ko || Localization.currentLanguage == Language.Ja || Localization.currentLanguage == Language.Pt || Localization.currentLanguage == Language.De)
        {
            needLocalization = true;
            needForSpeStatus = 0.4f;
            backFieldSizeY = backFieldSizeY + needForSpeStatus;
        }

	    // Hidden here; subscriptionInfoDelegate shows it again when the dialog closes.
	    ChooseTeamInterfaceScript.hideChooseInterface ();
		GameObject newDialog = new GameObject("SubscriptionInfoDialog");
		
		// фоновый прямоугольник
		GameObject backField = InterfaceBuilder.createBackField("BluField", new Vector2(5.5f, backFieldSizeY), new Vector2(0.5f, 0.5f), true, InterfaceBuilder.BackFieldTextureSet.NonTransparent);
		backField.transform.parent = newDialog.transform;

		// создаем текст с запросом
        GameObject messageAbout = TextCamera.createTextObject(GFunc.WrapWord(Localization.GetText(LocalizibleStrings.StringEtalon.HaveSubscription), 5.4f, 0.075f, false),
			new Vector2(0f, 0f), 0.1f, Color.white, TextAnchor.MiddleCenter, TextAlignment.Center);
		messageAbout.transform.parent = newDialog.transform;		
        // Top row. With the default height it sits at y = 2 - 0.5 = 1.5, or at 2.2 - 0.5 = 1.7
        // with the extra line.
        messageAbout.transform.localPosition = new Vector3(0f, backFieldSizeY / 2 - 0.5f, -0.1f);
        messageAbout.GetComponent<TextMesh>().characterSize = 0.075f;
        messageAbout.GetComponent<TextMesh>().lineSpacing = 0.8f;


		// Placeholder text, replaced below by the account name. It stays "Not defined" on
		// platforms that match neither platform branch.
		GameObject platformLabel = TextCamera.createTextObject("Not defined", new Vector2(0f, 0f),
			0.1f, Color.yellow, TextAnchor.MiddleCenter, TextAlignment.Center);
		platformLabel.transform.parent = newDialog.transform;
		platformLabel.transform.localPosition = new Vector3(0f, 
			     backFieldSizeY / 2 - 1.1f, -0.1f);
        platformLabel.GetComponent<TextMesh>().characterSize = 0.09f;
        // The trailing part of the sentence fills the 0.4 gap at y = top - 1.55, just under the
        // account name.
        if (needLocalization) {
            GameObject endOfPhrase = TextCamera.createTextObject(Localization.GetText(LocalizibleStrings.StringEtalon.HaveSubscriptionEndOfPhrase), new Vector2(0f, 0f),
                0.1f, Color.white, TextAnchor.MiddleCenter, TextAlignment.Center);
            endOfPhrase.transform.parent = newDialog.transform;
            endOfPhrase.transform.localPosition = new Vector3(0f, backFieldSizeY / 2 - 1.55f, -0.1f);
            endOfPhrase.GetComponent<TextMesh>().characterSize = 0.08f;
        }

        string dateLabel = Localization.GetText(LocalizibleStrings.StringEtalon.SubscriptionExpirationDate);
		// Trial wording is used for both the Unknown and NotExpiredTrial states.
		if (UserSubscription.subscriptionState == UserSubscription.SubscriptionState.Unknown || UserSubscription.subscriptionState == UserSubscription.SubscriptionState.NotExpiredTrial)
		{
            dateLabel = Localization.GetText(LocalizibleStrings.StringEtalon.TrialExpirationDate);
		}

		GameObject dateLabelObject = TextCamera.createTextObject(dateLabel, new Vector2(0f, 0f),
			0.1f, Color.white, TextAnchor.MiddleCenter, TextAlignment.Center);
        dateLabelObject.transform.parent = newDialog.transform;
		dateLabelObject.transform.localPosition = new Vector3(0f, 
			backFieldSizeY / 2 - 1.7f - needForSpeStatus, -0.1f);
		dateLabelObject.GetComponent<TextMesh>().characterSize = 0.075f;
		
		// Time left is the expiration date minus the server time, in ticks.
		TimeSpan interval = new TimeSpan(UserSubscription.subscriptionExpirationDate.Ticks - UserSubscription.currentServerTime.Ticks);
		Color dateTextColor = new Color();
		// More than 2 days left is shown green, between 0 and 2 days orange, and zero or negative
		// red.
		if (interval.TotalDays > 2)
		{
			dateTextColor = Color.green;
		}
			else if (interval.TotalDays < 2 && interval.TotalDays > 0)
		{
			dateTextColor = new Color(1f , 0.35f, 0f);
		}
			else
		{
			dateTextColor = Color.red;
		}
			
			
		GameObject dateTextObject = TextCamera.createTextObject(GFunc.GetLocalizedDate(UserSubscription.subscriptionExpirationDate), new Vector2(0f, 0f),
			0.1f, dateTextColor, TextAnchor.MiddleCenter, TextAlignment.Center);

		dateTextObject.transform.parent = newDialog.transform;
		dateTextObject.transform.localPosition = new Vector3(0f, 
			backFieldSizeY / 2 - 2.1f - needForSpeStatus, -0.1f);
		dateTextObject.GetComponent<TextMesh>().characterSize = 0.075f;
		
		// The restore note appears only on iPhone with a paid, unexpired subscription, placed
		// below the date.
		if (Application.platform == RuntimePlatform.IPhonePlayer && UserSubscription.subscriptionState == UserSubscription.SubscriptionState.NotExpired)
		{
			GameObject restoreTextObject = TextCamera.createTextObject(GFunc.WrapWord(Localization.GetText(LocalizibleStrings.StringEtalon.AccountRestoreLabel), 4.35f, 0.075f, false),  new Vector2(0f, 0f),
				0.1f, Color.white, TextAnchor.MiddleCenter, TextAlignment.Center);
			restoreTextObject.transform.parent = newDialog.transform;
			restoreTextObject.transform.localPosition = new Vector3(0f, 
				backFieldSizeY / 2 - 2.7f - needForSpeStatus, -0.1f);
			restoreTextObject.GetComponent<TextMesh>().characterSize = 0.075f;
		}

		// On Android, in the editors and on Windows the label shows the main user's name.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor || Global.isWindows)
		{
			platformLabel.GetComponent<TextMesh>().text = ExtendedUser.mainUser.userName;
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (UserSubscription.subscriptionState == UserSubscription.SubscriptionState.NotExpired || UserSubscription.subscriptionState == UserSubscription.SubscriptionState.NotExpiredTrial || UserSubscription.subscriptionState == UserSubscription.SubscriptionState.Unknown)
			{
				Debug.Log("1");
				// On iPhone with an active, trial or unknown subscription, a stored payment
				// account name is preferred whenever the "PayFbAccount" preference is non-empty.
				if (string.IsNullOrEmpty(BaseFunctions.GetStringFromPreferences("PayFbAccount", string.Empty)))
				{
					Debug.Log("Is NULL " + ExtendedUser.mainUser.userName);
					platformLabel.GetComponent<TextMesh>().text = ExtendedUser.mainUser.userName;
				}
				else
				{
					Debug.Log("FB acc is not null " + BaseFunctions.GetStringFromPreferences("PayFbAccountUserName", string.Empty));
					platformLabel.GetComponent<TextMesh>().text = BaseFunctions.GetStringFromPreferences("PayFbAccountUserName", string.Empty);
				}
			}
			else
			{
				Debug.Log("2");
				platformLabel.GetComponent<TextMesh>().text = ExtendedUser.mainUser.userName;
			}
		}
		
		// The Cancel prefab acts as the OK button, so the callback receives ButtonCancel.
		GameObject cancelObject = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/LogoutDialog/Cancel"));
		cancelObject.transform.parent = newDialog.transform;
        cancelObject.transform.localPosition = new Vector3(0f, backFieldSizeY / 2 - 3.5f - needForSpeStatus, -0.1f);
		// присваиваем текст кнопкам
		cancelObject.GetComponentInChildren<TextMesh>().text = Localization.GetText(LocalizibleStrings.StringEtalon.OkButton);
		
		// задаем позицию для диалога
            newDialog.transform.localPosition = new Vector3(0, 0, -0.5f);
		// WindowManager owns the dialog from here on and reports button presses to
		// subscriptionInfoDelegate.
		WindowManager.RegisterNewWindow (newDialog, subscriptionInfoDelegate);
	}

	/// <summary>
	/// None is ignored. On Cancel, an online user gets the full choose interface back, and any
	/// other user gets only the Facebook button and the subscription info button.
	/// </summary>
	public static void subscriptionInfoDelegate (WindowManager.PressedButton pressedButton) {
		if (pressedButton == WindowManager.PressedButton.None) {
			return;
				} else if ( pressedButton == WindowManager.PressedButton.ButtonCancel)
				{
			if (ExtendedUser.mainUser.onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.Online) {
				ChooseTeamInterfaceScript.showChooseInterface();
			} else {
				ChooseTeamInterfaceScript.faceBookButton.SetActive(true);
				ChooseTeamInterfaceScript.subscriptionInfo.SetActive(true);
			}
				}
	}

	void Start () {
	}
	
	void Update () {
	
	}
}
