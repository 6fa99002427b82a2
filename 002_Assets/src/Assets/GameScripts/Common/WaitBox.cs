/*
 * Shows a single modal wait box with word-wrapped text and an optional loading indicator. While
 * the box is up, WindowManager's current window is hidden. showWaitBox replaces any existing box,
 * and hideWaitBox destroys it and makes the current window visible again. showConnectingWaitBox
 * reuses showWaitBox and then adds a menu button to the new box.
 */
using UnityEngine;

/// <summary>
/// Класс для работы с коробкой с анимацией.
/// </summary>
public class WaitBox {

    private static GameObject waitBoxObject;
    public static bool isWaitBoxShowed = false;
    
    public static TextMesh boxText;
    public static GameObject indicator;

    /// <summary>
    /// Показать коробку с ожиданием.
    /// </summary>
    /// <param name="showedText">Тект для отображения под анимацией.</param>
    public static void showWaitBox (string showedText, bool isNeedShowIndicator = false) {
        // The old box is destroyed immediately, so the new one never coexists with it.
        if (waitBoxObject != null) {
            GameObject.DestroyImmediate (waitBoxObject);
        }

        boxText = ((GameObject) GameObject.Instantiate (Resources.Load ("Prefabs/TextTeplate"))).GetComponent <TextMesh>();
		boxText.alignment = TextAlignment.Center;
		boxText.lineSpacing = 1f;
		// WrapWord also sets GFunc.rowCountInLastUseWrapWord, which the size and position below
		// read, so no other WrapWord call may come in between.
		boxText.text = GFunc.WrapWord (showedText, 5f, 0.1f);
    	
		// создание заднего фона коробки
        waitBoxObject = InterfaceBuilder.createBackField("BackField", 
			new Vector2(5.2f, 0.9f * GFunc.rowCountInLastUseWrapWord + (isNeedShowIndicator ? 0.5f : 0f)), 
		new Vector2(0.5f, 0.5f), true, InterfaceBuilder.BackFieldTextureSet.NonTransparent);
        waitBoxObject.name = "WaitBox";

        boxText.gameObject.transform.parent = waitBoxObject.transform;
        //индикатор
        indicator = AnimatedSprite.createTexturedSprite ("Indicator", new Vector2(0.6f, 0.6f), Resources.Load ("Materials/GameScene/LoadingIndicator") as Material, false, new Vector2(0.5f, 0.5f));
        // The indicator is always created but is active only when requested.
        indicator.AddComponent <LoadingIndicator>();
        indicator.transform.parent = waitBoxObject.transform;
        // For example, with 2 rows the indicator sits at y = -(1.8 + 0.5) / 2 + 0.4 = -0.75, near
        // the bottom edge.
        indicator.transform.localPosition = new Vector3 (0f, 
		- (0.9f * GFunc.rowCountInLastUseWrapWord + 0.5f) / 2 + 0.4f, - 0.1f);
        if (isNeedShowIndicator) {
            // With the indicator shown, the text moves up 0.375 to make room below it.
            boxText.gameObject.transform.localPosition = new Vector3(0, 0.375f, -0.1f);
            indicator.SetActive (true);
        }
        else {
            boxText.gameObject.transform.localPosition = new Vector3(0, 0f, -0.1f);
            indicator.SetActive (false);
        }

        waitBoxObject.transform.position = new Vector3(0, 0, -1.5f);

        isWaitBoxShowed = true;
        // Hides the current window while the box is up; hideWaitBox reverses this.
        WindowManager.ChangeCurrentWindowVisibility (false);
    }

    /// <summary>
    /// Показать окно с индикатором и сообщением "Подключение..."
    /// </summary>
    public static void showConnectingWaitBox () {
        showWaitBox (Localization.GetText (LocalizibleStrings.StringEtalon.Connecting), true);

        // The button is parented to the box created just above, so hideWaitBox removes it along
        // with the box.
        GameObject cancelButton = (GameObject) GameObject.Instantiate(Resources.Load("Prefabs/GameScene/MainMenuButton"));
        cancelButton.transform.parent = waitBoxObject.transform;
        cancelButton.transform.localPosition = new Vector3 (InterfaceBuilder.getRealXCoordinate(0f) + InterfaceBuilder.getRealSizeX(0.1f),
                                                            InterfaceBuilder.getRealYCoordinate(1f) - InterfaceBuilder.getRealSizeX(0.05f), 0f);
    }

    /// <summary>
    /// Скрыть коробку с ожиданием.
    /// </summary>
    public static void hideWaitBox () {
        // This does nothing when no box is shown. Destroy takes effect at the end of the frame,
        // but the flag is cleared at once.
        if ((waitBoxObject != null) && (isWaitBoxShowed)) {
            isWaitBoxShowed = false;
            GameObject.Destroy (waitBoxObject);
            WindowManager.ChangeCurrentWindowVisibility (true);
        }
    }
}
