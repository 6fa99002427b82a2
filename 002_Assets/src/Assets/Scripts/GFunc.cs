/*
 * Static helpers used across the game: digit testing, walks over a GameObject's hierarchy that
 * toggle renderers, layers or skinned-mesh offscreen updates, an unclamped lerp, a peaked 0-to-1
 * curve, two word wrappers, binary read and write of vectors and quaternions, and short-date
 * formatting by system language. Both wrappers reset and count into the shared static
 * rowCountInLastUseWrapWord, so a caller must read it straight after its own call. WrapWord also
 * keeps one hidden TextMesh that is built on the first call and reused to measure rendered width.
 */
using UnityEngine;
using System.IO;

public class GFunc : MonoBehaviour {
	/// <summary>
	/// Set to 1 at the start of each wrap call and raised by one for each newline inserted, so
	/// wrapping "ab cdefgh" to five symbols leaves it at 2.
	/// </summary>
	public static int rowCountInLastUseWrapWord = 0;

	/// <summary>
	/// Measuring mesh, created lazily by WrapWord and parked at (-20, -20, 0); later calls only
	/// change its character size.
	/// </summary>
	private static TextMesh meshForBounds;

	/// <summary>
	/// Only the ASCII digits 0 to 9 count; the wrappers use this so that a dot inside a number such
	/// as "3.5" does not start a new row.
	/// </summary>
	public static bool IsNumber(char symbol) {
		return ( (symbol == '0') 
		      || (symbol == '1') 
		      || (symbol == '2') 
		      || (symbol == '3') 
		      || (symbol == '4') 
		      || (symbol == '5') 
		      || (symbol == '6') 
		      || (symbol == '7') 
		      || (symbol == '8') 
		      || (symbol == '9') );
	}


	public static void SetObjectVisible(GameObject obj, bool visible) {
		// GetComponentsInChildren includes obj itself but by default skips inactive children; only
		// rendering is switched, and the objects stay active.
		Renderer[] nodes = obj.GetComponentsInChildren<Renderer>();
		foreach (Renderer node in nodes) {
			node.enabled = visible;
		}
	}

	/// <summary>
	/// Not clamped: an alpha outside 0..1 extrapolates, e.g. LerpFloat(0, 10, 2) gives 20.
	/// </summary>
	public static float LerpFloat(float valueA, float valueB, float alpha) {
		return (valueA * (1f - alpha) + valueB * alpha);
	}

	public static GameObject GetChildByName(GameObject parentObject, string childName) {
		// The first match in hierarchy order wins, and that can be parentObject itself; inactive
		// children are not searched, and null means no match.
		Transform[] nodes = parentObject.GetComponentsInChildren<Transform>();
		foreach (Transform node in nodes) {
			if (node.name == childName) {
				return node.gameObject;
			}
		}

		return null;
	}

	public static void SetLayerForGameObject(GameObject obj, int layerId) {
		//проверяем существует ли объект
		if (obj) {
			// The layer goes to obj and to every active descendant; Unity's bool test on obj also
			// treats a destroyed object as absent.
			Transform[] children = obj.GetComponentsInChildren<Transform>();
			foreach (Transform child in children) {
				child.gameObject.layer = layerId;
			}
		}
	}

	public static void SetUpdateForSkinnedMeshRenderer(GameObject obj, bool isTrue) {
		//проверяем существует ли объект
		if (obj) {
			SkinnedMeshRenderer[] skinnedMeshRenderers = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
			foreach (SkinnedMeshRenderer skinnedMeshRenderer in skinnedMeshRenderers) {
				skinnedMeshRenderer.updateWhenOffscreen = isTrue;
			}
		}
	}

	/// <summary>
	/// Rises from 0 at currentV 0 to 1 at maxP, then falls back to 0 at currentV 1, with each side
	/// raised to the power smooth; with maxP 0.5 and smooth 2, currentV 0.25 and 0.75 both give
	/// 0.25. Inputs outside 0..1 give 0.
	/// </summary>
	public static float GetValueF1(float currentV, float maxP, float smooth) {
		float res = 0;

		if ( currentV >= 0 && currentV <= 1 && 
		     maxP >= 0 && maxP <= 1 ) {
			if (currentV <= maxP) {
				res = Mathf.Pow(currentV / maxP, smooth);
			} else {
				res = Mathf.Pow(1-( (currentV - maxP) / (1-maxP) ), smooth);
			}
		}

		return res;
	}

	/// <summary>
	/// Wraps by character count, not rendered width: once a row counts more than maxSymbolInRow
	/// characters, the last space becomes a newline, or, if no break point was seen, a newline goes
	/// before the current character. For "ab cdefgh" with a limit of 5, the count is 6 on reaching
	/// 'f', so the space turns into a newline: "ab\ncdefgh".
	/// </summary>
	public static string WrapWordBySymbol(string forText, int maxSymbolInRow) {
		string resultText = forText; 
		int lastSpace = 0;
		rowCountInLastUseWrapWord = 1;
		bool isLastSpace = false;

		//Создаем переменную для хранения ширины текста в строке, 
		//выручает когда не отображается пробел и нужно перенести слово 
		int widthOfText = 0;

		for (int i=0; i < resultText.Length; i++) {
			//Добавляем буквы текста пока его ширина меньше ширины доступной для его отображения(в текущей строке)
			if (resultText.Length > 200) {
				break;
			}

			if (widthOfText > maxSymbolInRow) {
				if(!isLastSpace) {
					lastSpace = i-1;
				}
				if (resultText[lastSpace] == ' ') {
					resultText = resultText.Remove(lastSpace, 1);
					resultText = resultText.Insert(lastSpace, "\n");
				} else {
					resultText = resultText.Insert(lastSpace+1, "\n");
				}
				rowCountInLastUseWrapWord++;
				isLastSpace = false;
				widthOfText = 0;
				// Scanning resumes past the inserted break with the row width reset.
				i = lastSpace+1;
			} else {
				// A dot after a non-digit that is not the last character is itself replaced by a
				// newline, so each sentence end forces a row break.
				if (resultText[i] == '.') {
					if ( (i > 0) && !IsNumber(resultText[i-1]) 
					    && (i + 1 < resultText.Length) ) {
						resultText = resultText.Remove(i, 1);
						resultText = resultText.Insert(i, "\n");
						rowCountInLastUseWrapWord++;
						isLastSpace = false;
						widthOfText = 0;
					}
				}

				// For Ko, Ja and Zh every character position is a break point; for other languages
				// only spaces are.
				if ((Localization.currentLanguage == Language.Ko) || 
				    (Localization.currentLanguage == Language.Ja) || 
				    (Localization.currentLanguage == Language.Zh)) {
					isLastSpace = true;
					lastSpace = i;
				} else if (resultText[i] == ' ') {
					lastSpace = i;
					isLastSpace = true;
				}

				widthOfText += 1;
			}
		}

		return resultText;
	}


	/// <summary>
	/// Wraps by measured width: for each character, the row from startString to i is set on
	/// meshForBounds and its renderer bounds width in world units is compared with textWidth, which
	/// means one mesh update per character. On overflow a newline goes in after the last break
	/// point, leaving the space at the end of the old row, and the new row starts after the
	/// newline.
	/// </summary>
	public static string WrapWord(string forText, float textWidth, float characterSize, bool isNeedBrakeLineAfterDot = true) {
		string resultText = forText; 
		int startString = 0;

		int lastSpace = 0;

		float widthOfText = 0;

		rowCountInLastUseWrapWord = 1;

		bool isLastSpace = false;

		// Unity's overloaded null check also rebuilds the mesh if it was destroyed.
		if (null == meshForBounds) {
			meshForBounds = TextCamera.createTextObject(string.Empty, new Vector2(-30f, -30f), characterSize, Color.white, TextAnchor.MiddleCenter, TextAlignment.Center).GetComponent<TextMesh>();
			meshForBounds.name = "CalculateBounds";
			meshForBounds.transform.position = new Vector3(-20f, -20f, 0f);
		} else {
			meshForBounds.characterSize = characterSize;
		}

		for (int i=0; i < resultText.Length; i++) {
			//Добавляем буквы текста пока его ширина меньше ширины доступной для его отображения(в текущей строке)
			if (resultText.Length > 500) {
				break;
			}

			meshForBounds.text = resultText.Substring(startString, (i + 1 - startString));

			widthOfText = meshForBounds.renderer.bounds.size.x;

			if (widthOfText > textWidth) {
				if(!isLastSpace) {
					lastSpace = i-1;
				}
				resultText = resultText.Insert(lastSpace+1, "\n");
				rowCountInLastUseWrapWord++;
				startString = lastSpace + 2;
				isLastSpace = false;
			} 

			if (isNeedBrakeLineAfterDot) {
				if (resultText[i] == '.') {
					if ( (i > 0) && !IsNumber(resultText[i-1]) 
					    && (i + 1 < resultText.Length) ) {
						// The dot stays, a newline follows it, and the character after the dot is
						// removed: "Hi. Go" becomes "Hi.\nGo".
						resultText = resultText.Insert(i+1, "\n");
						resultText = resultText.Remove(i+2, 1);
						rowCountInLastUseWrapWord++;
						startString = i+1;
						isLastSpace = false;
					}
				}
			}

			if ((Localization.currentLanguage == Language.Ko) || 
			    (Localization.currentLanguage == Language.Ja) || 
			    (Localization.currentLanguage == Language.Zh)) {
				isLastSpace = true;
				lastSpace = i;
			} else if (resultText[i] == ' ') {
				lastSpace = i;
				isLastSpace = true;
			}
		}

		return resultText;
	}

	/// <summary>
	/// Each component is written as a 4-byte float in x, y order; ReadVector2 must read in the same
	/// order.
	/// </summary>
	public static void WriteVector2(BinaryWriter writer, Vector2 vector) {
		writer.Write(vector.x);
		writer.Write(vector.y);
	}
	
	public static Vector2 ReadVector2(BinaryReader reader) {
		Vector2 vector = new Vector2();
		vector.x = reader.ReadSingle();
		vector.y = reader.ReadSingle();
		return vector;
	}
	 
	public static void WriteVector3(BinaryWriter writer, Vector3 vector) {
		writer.Write(vector.x);
		writer.Write(vector.y);
		writer.Write(vector.z);
	}
	
	public static Vector3 ReadVector3(BinaryReader reader) {
		Vector3 vector = new Vector3();
		vector.x = reader.ReadSingle();
		vector.y = reader.ReadSingle();
		vector.z = reader.ReadSingle();
		return vector;
	}

	/// <summary>
	/// Sixteen bytes in x, y, z, w order, matching ReadQuaternion.
	/// </summary>
	public static void WriteQuaternion(BinaryWriter writer, Quaternion quaternion) {
		writer.Write(quaternion.x);
		writer.Write(quaternion.y);
		writer.Write(quaternion.z);
		writer.Write(quaternion.w);
	}
	
	public static Quaternion ReadQuaternion(BinaryReader reader) {
		Quaternion quaternion = new Quaternion();
		quaternion.x = reader.ReadSingle();
		quaternion.y = reader.ReadSingle();
		quaternion.z = reader.ReadSingle();
		quaternion.w = reader.ReadSingle();
		return quaternion;
	}

	/// <summary>
	/// Only the short date pattern comes from the culture chosen by system language: zh-TW for
	/// Chinese and en-US for unlisted languages. The date is then formatted with the current
	/// culture's info, so a '/' in the pattern becomes the current culture's date separator.
	/// </summary>
	public static string GetLocalizedDate(System.DateTime date) {
		System.Globalization.DateTimeFormatInfo dtfi;

		BaseFunctions.SystemLanguages sysLang = BaseFunctions.GetSystemLanguage();

		if(sysLang == BaseFunctions.SystemLanguages.Russian) {
			dtfi = System.Globalization.CultureInfo.CreateSpecificCulture("ru-RU").DateTimeFormat;
		} else if(sysLang == BaseFunctions.SystemLanguages.French) {
			dtfi = System.Globalization.CultureInfo.CreateSpecificCulture("fr-FR").DateTimeFormat;
		} else if(sysLang == BaseFunctions.SystemLanguages.Spanish) {
			dtfi = System.Globalization.CultureInfo.CreateSpecificCulture("es-ES").DateTimeFormat;
		} else if(sysLang == BaseFunctions.SystemLanguages.Italian) {
			dtfi = System.Globalization.CultureInfo.CreateSpecificCulture("it-IT").DateTimeFormat;
		} else if(sysLang == BaseFunctions.SystemLanguages.German) {
			dtfi = System.Globalization.CultureInfo.CreateSpecificCulture("de-DE").DateTimeFormat;
		} else if(sysLang == BaseFunctions.SystemLanguages.PortugalBrasil) {
			dtfi = System.Globalization.CultureInfo.CreateSpecificCulture("pt-BR").DateTimeFormat;
		} else if(sysLang == BaseFunctions.SystemLanguages.Korean) {
			dtfi = System.Globalization.CultureInfo.CreateSpecificCulture("ko-KR").DateTimeFormat;
		} else if(sysLang == BaseFunctions.SystemLanguages.Japan) {
			dtfi = System.Globalization.CultureInfo.CreateSpecificCulture("ja-JP").DateTimeFormat;
		} else if(sysLang == BaseFunctions.SystemLanguages.Chinese) {
			dtfi = System.Globalization.CultureInfo.CreateSpecificCulture("zh-TW").DateTimeFormat;
		} else {
			dtfi = System.Globalization.CultureInfo.CreateSpecificCulture("en-US").DateTimeFormat;
		}

		return date.ToString(dtfi.ShortDatePattern, System.Globalization.DateTimeFormatInfo.CurrentInfo);
	}
}
