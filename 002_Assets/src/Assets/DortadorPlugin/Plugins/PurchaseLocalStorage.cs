/*
 * Keeps the IDs of purchased items in one preferences key, "PurchasedItemsID", as a
 * comma-separated string, with "none" marking an empty list. getPurchaseList splits the string
 * into a list. savePurchaseList writes a whole list back. AddPurchasedItem appends one ID unless
 * it is already stored. ConsumePurchasedItem removes an ID by reading the list, removing the entry
 * and saving the rest.
 */
using System.Collections.Generic;
using UnityEngine;

public class PurchaseLocalStorage {

		/// <summary>
		/// Returns an empty list when the key is missing or holds "none". If reading or splitting
		/// throws, the error is logged and null is returned instead of a list.
		/// </summary>
		public static List<string>  getPurchaseList() {
        try {
							List<string> purchaseList = new List<string>();

						
								string[] tempArray = BaseFunctions.GetStringFromPreferences("PurchasedItemsID", "none").Split(',');
				// Split always yields at least one element, so only the first element needs
				// checking for the "none" marker.
				if(tempArray.Length>0 && tempArray[0] != "none") //this is not empty string
										foreach(string item in tempArray)
												purchaseList.Add(item);

                Debug.Log("PURCHASES RECIEVED FROM LOCAL STORAGE:"+purchaseList.Count);
                return purchaseList;
        } catch (System.Exception ex) {
            Debug.Log("GET LOCAL DATA FOR PURCHASES FAILED:"+ex.Message);
            return null;
        }
    }
 	
   public static void savePurchaseList(List<string> list) {

			// An empty list is written as "none" rather than "", so the readers in this class see
			// it as empty. For example, ["a","b"] is stored as "a,b".
			if(list.Count==0)
			{
					BaseFunctions.SetStringToPreferences("PurchasedItemsID", "none");
				return;
			}

			string tempString = string.Join(",", list.ToArray());
			Debug.Log("Saving local PurchaseList:"+tempString);
			BaseFunctions.SetStringToPreferences("PurchasedItemsID", tempString);
	}
	
	public static void AddPurchasedItem(string itemId)
	{
		string tempSring = BaseFunctions.GetStringFromPreferences ("PurchasedItemsID", "none");
				// With "a,b" stored, adding "b" returns at the match and changes nothing, while
				// adding "c" stores "a,b,c".
				if (tempSring =="none") //we have empty string
						BaseFunctions.SetStringToPreferences ("PurchasedItemsID", itemId);
				else 
				{
						string[] tempArray = tempSring.Split (',');
						foreach (string item in tempArray)
								if (item == itemId)
										return; //here is already this itemid
						BaseFunctions.SetStringToPreferences ("PurchasedItemsID", tempSring+","+itemId);						
				}
	}

	public static void ConsumePurchasedItem(string ItemId)
	{
		//fast return
		string tempSring = BaseFunctions.GetStringFromPreferences ("PurchasedItemsID", "none");
				if (tempSring == "none")
						return; //this is empty string - return

				// List.Remove drops only the first match, and the list is saved even when the ID
				// was absent. Removing the last ID saves "none" through savePurchaseList.
				var tempList = getPurchaseList ();
	

				try
				{
						tempList.Remove(ItemId);
						savePurchaseList(tempList);

				} catch (System.Exception ex) 
				{
						Debug.Log("FAILED CONSUME ITEM IN LOCAL STORAGE:"+ex.Message);
				}
	
	}

}
