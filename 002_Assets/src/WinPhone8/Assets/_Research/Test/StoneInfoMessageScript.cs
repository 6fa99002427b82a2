/*
 * Shows a text box with a selected stone's distance to the house centre in feet, and makes that
 * stone pulse in size until the box is hidden. ShowStoneDistanceToCenter stores the stone's scale
 * and position and makes it kinematic. Update scales it, and HideBox or the next selection
 * restores it through ResetSelectStone.
 */
using System;
using UnityEngine;

public class StoneInfoMessageScript : MonoBehaviour
{
    public bool isShowing;
    private TextMesh messageText;
    public GameObject backField;
    private GameObject selectStone;
    private Vector3 stoneScale;
    private Vector3 stonePosition;
    private Localization texts;
    public static StoneInfoMessageScript instance;

    public void Awake()
    {
        instance = this;
        texts = Localization.GetInstance();
    }

    public void Start()
    {
        messageText = TextCamera.createTextObject("", new Vector2(0, 0), 0.1f, Color.white, TextAnchor.MiddleCenter, TextAlignment.Center).GetComponent<TextMesh>();
        // Korean, Japanese and Chinese text get a line spacing of 1.
        if (Localization.currentLanguage == Language.Ko || Localization.currentLanguage == Language.Ja || Localization.currentLanguage == Language.Zh)
            messageText.lineSpacing = 1;
        messageText.name = "Foots";
        messageText.transform.parent = this.transform;
        messageText.transform.localPosition = new Vector3(0, -0.2f, -0.1f);
        messageText.renderer.enabled = false;
    }
    
    public string MeterToFoot(float metr)
    {
        // Divides by 0.3048 metres per foot and keeps two decimals: 1.524 gives 5.00.
        return (metr / 0.3048f).ToString("f2");
    }

    public void ShowStoneDistanceToCenter(GameObject stone, Vector3 houseCenter)
    {
        // The previous stone is restored first; otherwise it would keep its pulsed scale and stay
        // kinematic.
        ResetSelectStone();
        this.selectStone = stone;
        this.stoneScale = stone.transform.localScale;
        this.stonePosition = stone.transform.position;
        // Made kinematic with trigger colliders so the pulsing stone gets no collision response.
        this.selectStone.GetComponent<StoneScript>().SetPhysicalActive(false);

        // Distance is measured in the horizontal x-z plane, ignoring height.
        float dist = Vector2.Distance(new Vector2(stone.transform.position.x, stone.transform.position.z), new Vector2(houseCenter.x, houseCenter.z));

        string distanceStr = String.Format(texts.GetText("Game_DistanceToCenter"),
                                            MeterToFoot(dist));

        distanceStr = GFunc.WrapWordBySymbol(distanceStr, 16);
        this.messageText.text = distanceStr;

        if (this.backField)
            GameObject.DestroyImmediate(backField);

        // The back field's height grows with the row count from the wrap just above: 2 rows give
        // 0.4 + 0.8 = 1.2.
        this.backField = InterfaceBuilder.createBackField("BluField",
            new Vector2(2.5f, 0.4f + 0.4f * GFunc.rowCountInLastUseWrapWord),
            new Vector2(0.5f, 0.5f),
            true, InterfaceBuilder.BackFieldTextureSet.Transparent);
        backField.transform.parent = this.transform;
        backField.transform.localPosition = new Vector3(0, -0.2f, 0);

        this.messageText.renderer.enabled = true;
        this.isShowing = true;
    }

    public void ResetSelectStone()
    {
        if (selectStone)
        {
            selectStone.transform.localScale = stoneScale;
            selectStone.transform.position = stonePosition;
            selectStone.GetComponent<StoneScript>().SetPhysicalActive(true);
        }
    }

    public void HideBox()
    {
        ResetSelectStone();
        selectStone = null;

        this.isShowing = false;
        this.messageText.renderer.enabled = false;

        GameObject.DestroyImmediate(backField);
    }

    public bool IsVisible()
    {
        return this.isShowing;
    }

    public void Update()
    {
        if (!this.isShowing)
            return;
        // The factor (2 + sin)/2 swings between 0.5 and 1.5 times the stored scale, one cycle
        // about every 1.26 s.
        selectStone.transform.localScale = stoneScale * (2 + Mathf.Sin(Time.time * 5)) / 2;
	}
}
