/*
 * Builds a fixed-size dialog at run time with a caption, the wrapped question, the last save date,
 * and Save and Cancel buttons, hiding the team choice interface while it is open. The game id
 * waits in a static field until the answer comes. The answer handler then stores the id in
 * StonesSaveData and passes the pressed button to OnMouseClick.saveAbortedGameDelegate. Finally it
 * drops the dialog reference and shows the team choice interface again.
 */
using UnityEngine;

// Диалог сохранения прерванной сетевой игры: "Сохранить" - игра сохраняется на сервере, "Отмена" - отказ от сохранения и удаление
public class SaveGameDialog : MonoBehaviour {

	public static GameObject dialogObject;
	public static ulong savedGameId;

	/// <summary>
	/// A second call before an answer overwrites savedGameId and dialogObject, so the answer then
	/// carries the newer id.
	/// </summary>
	public static void CreateSaveGameDialog(ulong uniqueGameId)
	{
		savedGameId = uniqueGameId;
		ChooseTeamInterfaceScript.hideChooseInterface();
		dialogObject = new GameObject("SaveGameDialog");

		// фоновый прямоугольник
		GameObject backField = InterfaceBuilder.createBackField("BluField", new Vector2(5.5f, 4f), new Vector2(0.5f, 0.5f), true, InterfaceBuilder.BackFieldTextureSet.NonTransparent);
		backField.transform.parent = dialogObject.transform;

		GameObject caption = TextCamera.createTextObject(Localization.GetText(LocalizibleStrings.StringEtalon.SaveLabelInSaveDialog), new Vector2(0f, 0f), 0.1f, Color.yellow, TextAnchor.MiddleCenter, TextAlignment.Center);
		caption.transform.parent = dialogObject.transform;
		caption.transform.localPosition = new Vector3(0f, 1.5f, -0.1f);

		GameObject question = TextCamera.createTextObject(GFunc.WrapWord(Localization.GetText(LocalizibleStrings.StringEtalon.SaveGameConfirm), 5.4f, 0.075f, false), new Vector2(0f, 0f), 0.075f, Color.white, TextAnchor.MiddleCenter, TextAlignment.Center);
		question.transform.parent = dialogObject.transform;
		question.transform.localPosition = new Vector3(0f, 0.9f, -0.1f);

		GameObject dateLabel = TextCamera.createTextObject(Localization.GetText(LocalizibleStrings.StringEtalon.LastSaveDateLabel) + " " + GFunc.GetLocalizedDate(StonesSaveData.savedNetworkGames.lastSaveDate), new Vector2(0f, 0f), 0.075f, Color.white, TextAnchor.MiddleCenter, TextAlignment.Center);
		dateLabel.transform.parent = dialogObject.transform;
		dateLabel.transform.localPosition = new Vector3(0f, 0.3f, -0.1f);

		// кнопки "Сохранить" и "Отмена"
		GameObject saveButton = (GameObject)Instantiate(Resources.Load("Prefabs/LogoutDialog/Logout"));
		saveButton.transform.parent = dialogObject.transform;
		saveButton.transform.localPosition = new Vector3(0f, -0.6f, -0.1f);
		// The save button carries the same OK index ConfirmBoxScript uses and the cancel button
		// the cancel index; these indexes decide which PressedButton the handler receives.
		saveButton.GetComponent<GUIIndexButtonScript>().index = WindowManager.ButtonOKConfirmBox;
		saveButton.GetComponentInChildren<TextMesh>().text = Localization.GetText(LocalizibleStrings.StringEtalon.SaveButton);

		GameObject cancelButton = (GameObject)Instantiate(Resources.Load("Prefabs/LogoutDialog/Cancel"));
		cancelButton.transform.parent = dialogObject.transform;
		cancelButton.transform.localPosition = new Vector3(0f, -1.4f, -0.1f);
		cancelButton.GetComponent<GUIIndexButtonScript>().index = WindowManager.ButtonCancelConfirmBox;
		cancelButton.GetComponentInChildren<TextMesh>().text = Localization.GetText(LocalizibleStrings.StringEtalon.CancelButton);

		dialogObject.transform.localPosition = new Vector3(0, 0, -0.5f);
		// Registered only after all parts exist, with saveGameDialogDelegate as the answer
		// handler.
		WindowManager.RegisterNewWindow(dialogObject, saveGameDialogDelegate);
	}

	// the answer is the one of the aborted game's question (savedGameId is the last game's id): saved on the server or declined and deleted
	static void saveGameDialogDelegate(WindowManager.PressedButton pressedButton)
	{
		// Stored before the handler runs, so the game id is already in place when
		// OnMouseClick.saveAbortedGameDelegate handles the answer.
		StonesSaveData.savedNetworkGames.lastGameId = savedGameId;
		OnMouseClick.saveAbortedGameDelegate(pressedButton);
		dialogObject = null;
		ChooseTeamInterfaceScript.showChooseInterface();
	}
}
