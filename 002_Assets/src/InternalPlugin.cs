using UnityEngine;

public class InternalPlugin 
{
	public static bool isExistInternetConnection = false;
	public static bool isCheckComplete = false;
	
	/// <summary>
	/// Always returns "ru", whatever the device language.
	/// </summary>
	public static string GetLanguage()
	{
		//если конвертируем проект в WP8, необходимо задать значения здесь
		return "ru";
	}
	
	public static bool isUniversalBundle()
	{
		// Always true.
		return true;
	}

	public static void ShowOtherGames()
	{
		//нужно только для Windows Phone 8, в остальных случаях должно оставаться пустым
	}
	
	public static void ShowFacebookDialog()
	{
		
	}
	
	public static void ShowTwitterDialog()
	{
		
	}
}
