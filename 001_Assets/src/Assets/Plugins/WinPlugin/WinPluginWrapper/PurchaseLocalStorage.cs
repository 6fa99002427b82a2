/*
 * Keeps a comma-separated list of purchased product IDs in one preferences entry,
 * "PurchasedItemsID", so ownership can be checked without the store. The text "none" marks an
 * empty list: savePurchaseList writes it for an empty list, and the readers treat it as meaning no
 * items. AddPurchasedItem appends to the stored text, while ConsumePurchasedItem reloads the list,
 * removes one ID and saves the list back.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using System.Xml.Serialization;


public class PurchaseLocalStorage
{
    public static List<string> getPurchaseList()
    {
        try
        {
            List<string> result = new List<string>();
            String[] purchasesIDs = BaseFunctions.GetStringFromPreferences("PurchasedItemsID", "none").Split(",".ToCharArray());

            // The default "none" splits into a single "none" element, so that case yields an empty
            // list rather than a list holding "none".
            if (purchasesIDs.Length > 0 && purchasesIDs[0] != "none")
                foreach (String id in purchasesIDs)
                {
                    result.Add(id);
                }
            Debug.Log("PURCHASES RECIEVED FROM LOCAL STORAGE:" + result.Count);
            return result;
        }
        catch (System.Exception er)
        {
            Debug.Log("GET LOCAL DATA FOR PURCHASES FAILED:" + er.Message);
            // Callers get null on failure, not an empty list.
            return null;
        }
    }

    public static void savePurchaseList(List<string> list)
    {
        if (list.Count == 0)
            BaseFunctions.SetStringToPreferences("PurchasedItemsID", "none");
        else
        {
            String input = String.Join(",", list.ToArray());
            Debug.Log("Saving local PurchaseList:" + input);
            BaseFunctions.SetStringToPreferences("PurchasedItemsID", input);
        }
    }

    public static void AddPurchasedItem(String itemId)
    {
        var _purchasedItemIds = BaseFunctions.GetStringFromPreferences("PurchasedItemsID", "none");
        if (_purchasedItemIds == "none")
        {
            BaseFunctions.SetStringToPreferences("PurchasedItemsID", itemId);
        }
        else
        {

            var _splitted = _purchasedItemIds.Split(",".ToCharArray());

            // Example: with "a,b" stored and itemId "b", the method returns here and nothing
            // changes; with "c", the entry becomes "a,b,c".
            foreach (String pId in _splitted)
            {
                if (pId == itemId)
                    return;
            }
            BaseFunctions.SetStringToPreferences("PurchasedItemsID", _purchasedItemIds + "," + itemId);
        }
    }

    public static void ConsumePurchasedItem(String ItemId)
    {
        var _purchasedItemIds = BaseFunctions.GetStringFromPreferences("PurchasedItemsID", "none");
        if (_purchasedItemIds == "none")
            return;
        else
        {
            List<string> _plist = PurchaseLocalStorage.getPurchaseList();
            try
            {
                // Remove drops only the first matching ID; if _plist is null the call throws and
                // the catch below logs it.
                _plist.Remove(ItemId);
                PurchaseLocalStorage.savePurchaseList(_plist);

            }

            catch (System.Exception er)
            {
                Debug.Log("FAILED CONSUME ITEM IN LOCAL STORAGE:" + er.Message);
            }
        }
    }
}
