/*
 * Keeps the current language and provides two ways to look up text. The static GetText indexes
 * per-language string arrays by enum value. The instance GetText(string) looks keys up in a table
 * loaded from a Resources text file. Awake makes the first component the persistent singleton and
 * loads the arrays. Start then detects the system language and fills the table, so key lookups
 * return empty strings until Start has run.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

//	Статический класс.
//	Класс локализации. Подгружает строку-файл, где хранится весь текст игры на выбранном языке.
//  Формат файла языка: В первой строке содержится английский текст, а на второй строке на выбранном языке.
//  Каждый язык находится в свом текстовом файле. Под платформу этот файл нужно положить в Resources.

public class Localization : MonoBehaviour
{
    public static Language currentLanguage;
    private Dictionary<string, string> textTable;
    private static Localization instance;

    public static Localization GetInstance()
    {
        return instance;
    }
	
	public void Awake()
	{
        // A second Localization destroys itself and returns before touching the table or the
        // singleton.
        if (instance != null && instance != this)
		{
            Destroy(gameObject);
            return;
        }
        instance = this;
		
        textTable = new Dictionary<string, string>();
		
		LocalizibleStrings.LoadStringToMemory();
		
        DontDestroyOnLoad(gameObject);
	}
	
	public void Start()
	{
        SetCurrentLanguage();
        LoadLocalization();
	}
	
	/// <summary>
	/// Maps the current language to a resource file name; Chinese uses the file "ch", and any
	/// unlisted language falls back to "en".
	/// </summary>
	public string GetFileName()
	{
		string fileName;
		switch (currentLanguage)
		{
		case Language.En :
			fileName = "en";
			break;
		case Language.Ru :
			fileName = "ru";
			break;
		case Language.De :
			fileName = "de";
			break;
		case Language.Fr :
			fileName = "fr";
			break;
		case Language.It :
			fileName = "it";
			break;
		case Language.Es :
			fileName = "es";
			break;
		case Language.Zh :
			fileName = "ch";
			break;
		case Language.Ko:
			fileName = "ko";
			break;
		case Language.Ja:
			fileName = "ja";
			break;
		case Language.Pt:
			fileName = "pt";
			break;
		default :
			fileName = "en";
			break;
		}
		return fileName;
	}
	
	/// <summary>
	/// Converts the device language into the game's Language; any system language not listed here
	/// gives English.
	/// </summary>
	public Language GetCurrentLanguage()
	{
		Language lang = Language.En;
		switch (BaseFunctions.GetSystemLanguage())
		{
		case BaseFunctions.SystemLanguages.Russian :
			lang = Language.Ru;
			break;
		case BaseFunctions.SystemLanguages.German :
			lang = Language.De;
			break;
		case BaseFunctions.SystemLanguages.French :
			lang = Language.Fr;
			break;
		case BaseFunctions.SystemLanguages.Italian :
			lang = Language.It;
			break;
		case BaseFunctions.SystemLanguages.Spanish :
			lang = Language.Es;
			break;
		case BaseFunctions.SystemLanguages.Chinese :
			lang = Language.Zh;
			break;
		case BaseFunctions.SystemLanguages.Korean :
			lang = Language.Ko;
			break;
		case BaseFunctions.SystemLanguages.Japan :
			lang = Language.Ja;
			break;
		case BaseFunctions.SystemLanguages.PortugalBrasil :
			lang = Language.Pt;
			break;
		default :
			lang = Language.En;
			break;
		}
		return lang;
	}

    public void SetCurrentLanguage()
    {
        currentLanguage = GetCurrentLanguage();
    }

    /// <summary>
    /// Reads the file as alternating lines: a key line, then its translation. Reading stops at the
    /// first missing line, so a trailing key without a value is dropped. A missing file leaves the
    /// previous table unchanged, and a repeated key makes Dictionary.Add throw.
    /// </summary>
    public void LoadLocalization()
    {
        string fileName = "Languages/" + GetFileName();

        TextAsset asset = Resources.Load(fileName, typeof(TextAsset)) as TextAsset;

        if (asset == null)
        {
            Global.Log(fileName + " file not found.");
            return;
        }
        textTable.Clear();
        StringReader sr = new StringReader(asset.text);
        while (true)
        {
            string key = sr.ReadLine();
            string value = sr.ReadLine();
            
            if (key != null && value != null)
            {
                textTable.Add(key, value);
            } else 
            {
                break;
            }
        }
        sr.Dispose();
    }

    /// <summary>
    /// Indexes the array for the current language with the enum value, so every array must have an
    /// entry for each StringEtalon. English and any language not checked here use the English
    /// array.
    /// </summary>
    public static string GetText(LocalizibleStrings.StringEtalon textTemplate)
    {
        if (currentLanguage == Language.Ru)
        {
            return LocalizibleStrings.russianStrings[(int)textTemplate];
        }

        if (currentLanguage == Language.Fr)
        {
            return LocalizibleStrings.frenchStrings[(int)textTemplate];
        }

        if (currentLanguage == Language.It)
        {
            return LocalizibleStrings.italianStrings[(int)textTemplate];
        }

        if (currentLanguage == Language.De)
        {
            return LocalizibleStrings.germanStrings[(int)textTemplate];
        }

        if (currentLanguage == Language.Es)
        {
            return LocalizibleStrings.spanishStrings[(int)textTemplate];
        }

        if (currentLanguage == Language.Zh)
        {
            return LocalizibleStrings.chineseStrings[(int)textTemplate];
        }

        if (currentLanguage == Language.Ja)
        {
            return LocalizibleStrings.japanStrings[(int)textTemplate];
        }

        if (currentLanguage == Language.Ko)
        {
            return LocalizibleStrings.koreanStrings[(int)textTemplate];
        }

        if (currentLanguage == Language.Pt)
        {
            return LocalizibleStrings.portugalStrings[(int)textTemplate];
        }

        return LocalizibleStrings.englishStrings[(int)textTemplate];
    }

    /// <summary>
    /// Returns an empty string for an unknown key.
    /// </summary>
    public string GetText(string key)
    {
        if (textTable.ContainsKey(key))
        {
            return textTable[key].ToString();
        }
        return string.Empty;
    }
}
