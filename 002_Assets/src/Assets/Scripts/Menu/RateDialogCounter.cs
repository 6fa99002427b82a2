/*
 * Handles a rate-dialog reply: "RateOk" marks the game rated and "RateCancel" lowers the remaining
 * show count. Every message, including unknown ones, then saves the settings.
 */
using UnityEngine;

public class RateDialogCounter : MonoBehaviour {
	public void rateDialog( string message )
	{
		if (message == "RateOk")
		{
			Global.isGameRated = true;	
		}
		else if (message == "RateCancel")
		{
			Global.needShowRateDialogCount--;
		}
		
		Global.SaveGameSetting();
	}
}
