using UnityEngine;

// Локализация текстовых надписей в реальном времени. Можно менять язык приложения без релоада.
// Чтобы воспользоваться данным скриптом, сначало нужно добавить Localization.cs в обстановку.
// Подробнее смотреть в комментариях к скриптам.
public class HotLocalize : MonoBehaviour
{
    //	функции:
    //  1. если используем старый способ локализации, можем испольовать универсальный английский текст:
    //	<GameObject>.AddComponent<HotLocalize>().universalText = "English text";
    //	<GameObject>.GetComponent<HotLocalize>().universalText = "English text";

    //	2. если используем новый тип локализации, то используем следующий код:
    //  isNeedUseNewFormat = true;
    //	<GameObject>.AddComponent<HotLocalize>().stringEtalon = LocalizibleStrings.StringEtalon.<enumEtalon>;
    //	<GameObject>.GetComponent<HotLocalize>().stringEtalon = LocalizibleStrings.StringEtalon.<enumEtalon>;

    public bool isInicialized;

	//use:
	// 1. need = false;
	// 	<GameObject>.GetComponent<HotLocalize>().universalText = "English text";

    // 2. need = true;
	// 	<GameObject>.GetComponent<HotLocalize>().stringEtalon = LocalizibleStrings.StringEtalon.<enumEtalon>;
    public bool isNeedUseNewFormat;

    public LocalizibleStrings.StringEtalon stringEtalon;
    
    public string universalText = string.Empty;

    private bool isKeyApplied;

    /// <summary>
    /// Localizes once, as soon as the component exists.
    /// </summary>
    public void Awake()
    {
        if (!isInicialized) inicialize();
    }

    // текст или ключ, заданный после AddComponent: Awake прошёл без него
    private void Start()
    {
        // isKeyApplied stays false only when Awake had nothing to apply, so the pass repeats only
        // in that case.
        if (!isKeyApplied && (isNeedUseNewFormat || universalText.Length > 0))
        {
            isInicialized = false;
            inicialize();
        }
    }

    /// <summary>
    /// Requires a TextMesh on the same GameObject. With the old format and an empty universalText,
    /// the text is kept and only the font is set.
    /// </summary>
    public void inicialize()
    {
        if (!isInicialized)
        {
            isInicialized = true;
            // Records whether a key or text was actually used, so Start does not redo a completed
            // pass.
            isKeyApplied = isNeedUseNewFormat || universalText.Length > 0;

            Language currentLanguage = Localization.currentLanguage;
            
            TextMesh textMesh = gameObject.GetComponent<TextMesh>();
            
            if (isNeedUseNewFormat)
            {
                textMesh.text = Localization.GetText(stringEtalon);
            }
            else
            {
                if (universalText.Length > 0)
                {
                    textMesh.text = Localization.GetInstance().GetText(universalText);
                }
            }
            
            // Chinese, Japanese and Korean switch to the Asian font with line spacing 1. Other
            // languages use 0.75.
            if (currentLanguage == Language.Zh || currentLanguage == Language.Ja || currentLanguage == Language.Ko)
            {
                textMesh.font = Resources.Load("Fonts/AsianWithEuroInGame") as Font;
                textMesh.lineSpacing = 1;
            }
            else
            {
                textMesh.font = Resources.Load("Fonts/MyriadProBigHD") as Font;
                textMesh.lineSpacing = 0.75f;
            }

            // The renderer takes the new font's material so the glyphs match the font just set.
            renderer.sharedMaterial = textMesh.font.material;
            
        }
    }
}
