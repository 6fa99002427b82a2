/*
 * Serializes a string dictionary into a flat JSON object string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class OdnoklassnikiWebplayerAPI : MonoBehaviour
{
	private string StringDictionaryToJSON(Dictionary<string, string> parameters) {
		var toJSON = new StringBuilder ();
		toJSON.Append ("{");
		foreach(var pair in parameters) {
			toJSON.Append ("\"").Append (pair.Key).Append ("\":\"").Append (pair.Value).Append ("\",");
		}
		if (parameters.Count == 0) {
			toJSON.Append ("}");
		} else {
			// Swaps the trailing comma for the closing brace, so {"a":"1", becomes {"a":"1"}; an
			// empty dictionary yields {}.
			toJSON.Replace (",", "}", toJSON.Length - 1, 1);
		}
		return toJSON.ToString ();
	}
}
