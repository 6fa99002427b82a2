/*
 * Static helpers that talk to the game server with Unity WWW POST forms. They upload and download
 * a save blob, send and fetch session state, fetch several sessions at once, and query ad
 * watching. Each public call starts a coroutine on BaseComponentClass.instanceForCoroutine and
 * returns at once. The coroutine posts to a URL from DortadorServerComponent.componentParameters,
 * stores any result in shared static fields, sets isLastTransactionToServerSuccessful and then
 * calls the optional result delegate. Because results sit in those shared fields, callers should
 * read them in the success callback, and a later request of the same kind overwrites them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class CurlingServerFunctions : MonoBehaviour {

	
	//=====================TYPES==============================
	#region TYPES
	public class CurlingSession
	{
		public ulong sessionId;
		public int state;
		public int stamp;
		/// <summary>
		/// True only when the server's "hasValue" string is exactly "1"; any other value, including
		/// "0", gives false.
		/// </summary>
		public bool hasOnServer;
	}
	
	public enum TransactionResult
	{
		TransactionSuccess,
		TransactionFailed
	}
	
	public delegate void TransactionResultDelegate(TransactionResult result);
	#endregion TYPES
	
	#region Fields
	/// <summary>
	/// Replaced only on a successful GetSave, so after a failure it still holds the previous
	/// response.
	/// </summary>
	public static byte[] savedResultFromServer;
	public static CurlingSession sessionFromServer;
	/// <summary>
	/// The array is assigned before its entries are parsed, so a parse failure partway through
	/// leaves it here with null entries from that point on.
	/// </summary>
	public static CurlingSession[] sessionsListFromServer;
	#endregion Fields
	
	#region CommonMethods
	/// <summary>
	/// Set by every server coroutine except GetAdWatchingAvailableInfo, which leaves it alone.
	/// </summary>
	public static bool isLastTransactionToServerSuccessful=false;
	
	public static bool IsCanExecuteServerOperation(TransactionResultDelegate resultReceiver)
	{
		// canExecute is fixed at true, so the method returns true and reports nothing. The branch
		// shows what a refusal would do: mark failure and notify the receiver.
		bool canExecute = true;
		if(!canExecute)
		{
			isLastTransactionToServerSuccessful = false;
			if(resultReceiver!=null)
			{
				resultReceiver(TransactionResult.TransactionFailed);
			}
		}
		return canExecute;
	}
	#endregion
	#region SendSave
	public static void SendSave(ulong sessionId, byte[] save, TransactionResultDelegate resultReceiver=null)
	{
		// The coroutine needs instanceForCoroutine to be a live component. The outcome arrives
		// only through resultReceiver.
		BaseComponentClass.instanceForCoroutine.StartCoroutine (SendSaveInfo(sessionId, save, resultReceiver));
	}
	
	/// <summary>
	/// Only a transport error counts as failure. The response body is not read, so any reply
	/// without a WWW error reports success.
	/// </summary>
	public static IEnumerator SendSaveInfo(ulong sessionId, byte[] save, TransactionResultDelegate resultReceiver=null)
	{	
		if(!IsCanExecuteServerOperation(resultReceiver))
			yield break;
		WWWForm form = new WWWForm ();
		form.AddField ("sessionId", sessionId.ToString ());
		form.AddBinaryData ("save", save, "save.sv");
					
		WWW request = new WWW (DortadorServerComponent.componentParameters.URL_SEND_SAVE, form);
		yield return request;
		if(request.error!=null)
		{
			isLastTransactionToServerSuccessful=false;
			if(resultReceiver!=null)
			{
				resultReceiver(TransactionResult.TransactionFailed);
			}
			yield break;
		}
		isLastTransactionToServerSuccessful=true;
		if(resultReceiver!=null)
		{
			resultReceiver(TransactionResult.TransactionSuccess);
		}
	}
	#endregion SendSave
	#region GetSave
	public static void GetSave(ulong SessionId, TransactionResultDelegate getSaveDelegate=null)
	{
		BaseComponentClass.instanceForCoroutine.StartCoroutine (GetSaveInfo(SessionId, getSaveDelegate));
	}
	
	public static IEnumerator GetSaveInfo(ulong SessionId, TransactionResultDelegate resultReceiver=null)
	{	
		if(!IsCanExecuteServerOperation(resultReceiver))
			yield return false;
		WWWForm form = new WWWForm ();
		// This request and the session requests name the ID field "session", while the upload
		// requests use "sessionId".
		form.AddField ("session", SessionId.ToString ());
		
		WWW request = new WWW (DortadorServerComponent.componentParameters.URL_GET_SAVE, form);
		yield return request;
		if(request.error!=null)
		{
			Debug.Log("Get Session info error:"+request.error);
			isLastTransactionToServerSuccessful=false;
			if(resultReceiver!=null)
			{
				resultReceiver(TransactionResult.TransactionFailed);
			}
			yield break;
		}
		Debug.Log ("Get save len:" + request.text.Length);
		// Copies the response into a new array, so savedResultFromServer does not share the
		// request's buffer.
		savedResultFromServer = new byte[request.bytes.Length];
		request.bytes.CopyTo (savedResultFromServer, 0);
		isLastTransactionToServerSuccessful=true;
		if(resultReceiver!=null)
		{
			resultReceiver(TransactionResult.TransactionSuccess);
		}
	}
	#endregion GetSave
	#region SendSession
	public static void SendSession(ulong sessionId, int state, int stamp, TransactionResultDelegate resultReceiver = null)
	{
		BaseComponentClass.instanceForCoroutine.StartCoroutine (SendSessionInfo(sessionId, state, stamp, resultReceiver));
	}
	
	public static IEnumerator SendSessionInfo(ulong sessionId, int state, int stamp, TransactionResultDelegate resultReceiver=null)
	{	
		if(!IsCanExecuteServerOperation(resultReceiver))
			yield return false;
		

		WWWForm form = new WWWForm ();
		form.AddField ("state", state);
		form.AddField ("stamp",stamp);
		form.AddField ("sessionId", sessionId.ToString ());
		
		WWW request = new WWW (DortadorServerComponent.componentParameters.URL_SEND_SESSION, form);
		yield return request;
		
		if(request.error!=null)
		{
			isLastTransactionToServerSuccessful=false;
			Debug.Log("Session send error:"+request.error);
			if(resultReceiver!=null)
			{
				resultReceiver(TransactionResult.TransactionFailed);
			}
			yield break;
		}
		
		
		
		isLastTransactionToServerSuccessful=true;
		if(resultReceiver!=null)
		{
			resultReceiver(TransactionResult.TransactionSuccess);
		}
	}
	#endregion SendSession
	#region GetSession
	public static void GetSession(ulong SessionId, TransactionResultDelegate resultReceiver=null)
	{
		BaseComponentClass.instanceForCoroutine.StartCoroutine (GetSessionInfo(SessionId, resultReceiver));
	}
	
	public static IEnumerator GetSessionInfo(ulong SessionId, TransactionResultDelegate resultReceiver=null)
	{	
		if(!IsCanExecuteServerOperation(resultReceiver))
			yield return false;
		WWWForm form = new WWWForm ();
		form.AddField ("session", SessionId.ToString ());
		
		WWW request = new WWW (DortadorServerComponent.componentParameters.URL_GET_SESSION, form);
		yield return request;
		
		// A transport error, a missing or empty "session" array, and an unparsable first entry all
		// throw inside the try. They all end in the same catch, which reports failure. Only the
		// first array element is used.
		try{
			if(request.error != null)
				throw new Exception("No response from server");

			IDictionary N = (IDictionary)MiniJSON_dortador.jsonDecode(request.text);
			IList jsonSession = (IList) N["session"];
			
			CurlingSession session;
			
			if (jsonSession != null && jsonSession.Count>0)
			{
				session = ParseCurlingSession((IDictionary)jsonSession[0]);
				if(session == null)
					throw new Exception("Wrong json data");
			}
			else
				throw new Exception("Wrong json data");

			isLastTransactionToServerSuccessful=true;
			sessionFromServer = session;
			
			if(resultReceiver!=null)
			{
				resultReceiver(TransactionResult.TransactionSuccess);
			}
			
		}
		catch(Exception exept)
		{
			isLastTransactionToServerSuccessful=false;
			Debug.Log("Session parce error: " + exept.Message);
			if(resultReceiver!=null)
			{
				resultReceiver(TransactionResult.TransactionFailed);
			}
			yield break;
		}
	}
	
	/// <summary>
	/// Each value must be a JSON string holding a number. A missing key, a non-string value or
	/// unparsable text throws and yields null. For example,
	/// {"sessionId":"42","state":"3","stamp":"17","hasValue":"0"} gives sessionId 42, state 3,
	/// stamp 17 and hasOnServer false.
	/// </summary>
	public static CurlingSession ParseCurlingSession(IDictionary dictionaryForParse)
	{
		try
		{
			return new CurlingSession(){
				sessionId = ulong.Parse((string)dictionaryForParse["sessionId"]),
				state = int.Parse((string)dictionaryForParse["state"]),
				stamp = int.Parse((string)dictionaryForParse["stamp"]),
				hasOnServer = ("1" == (string)dictionaryForParse["hasValue"]), //if server return 0, then session not exits yet on server
			};
		}
		catch(Exception exept)
		{
			Debug.Log(exept);
			return null;
		}
	}
	#endregion GetSession
	
	#region GetSessionsList
	public static void GetSessionsList(ulong[] SessionId, TransactionResultDelegate resultReceiver=null)
	{
		BaseComponentClass.instanceForCoroutine.StartCoroutine (GetSessionsListInfo(SessionId, resultReceiver));
	}
	
	public static IEnumerator GetSessionsListInfo(ulong[] SessionId, TransactionResultDelegate resultReceiver=null)
	{	
		if(!IsCanExecuteServerOperation(resultReceiver))
			yield return false;
		
		// Builds the IDs as a semicolon-terminated list, so [5,7] is sent as "5;7;" and an empty
		// array as "". The request goes to the same URL as the single-session fetch.
		string SessionIds = string.Empty;
		for(int i=0; i<SessionId.Length; i++)
		{
			SessionIds += SessionId[i].ToString() + ";";
		}

		WWWForm form = new WWWForm ();
		form.AddField ("session", SessionIds);

		WWW request = new WWW (DortadorServerComponent.componentParameters.URL_GET_SESSION, form);
		yield return request;
		
		try{
			if(request.error != null)
				throw new Exception("No response from server");

			IDictionary N = (IDictionary)MiniJSON_dortador.jsonDecode(request.text);
			IList jsonSession = (IList) N["session"];
			
			// An empty "session" array succeeds with a zero-length result. One bad entry fails the
			// whole call.
			if (jsonSession != null)
			{
				sessionsListFromServer = new CurlingSession[jsonSession.Count];
				
				for(int i=0; i<jsonSession.Count; i++)
				{
					sessionsListFromServer[i] = ParseCurlingSession((IDictionary)jsonSession[i]);
					if(sessionsListFromServer[i]==null)
						throw new Exception("Wrong json data");	
				}
			}
			else
				throw new Exception("Wrong json data");
			
			
			isLastTransactionToServerSuccessful=true;
			
			if(resultReceiver!=null)
			{
				resultReceiver(TransactionResult.TransactionSuccess);
			}
			
		}
		catch(Exception exept)
		{
			isLastTransactionToServerSuccessful=false;
			Debug.Log("Session parce error: " + exept.Message + request.text);
			if(resultReceiver!=null)
			{
				resultReceiver(TransactionResult.TransactionFailed);
			}
			yield break;
		}
	}
	#endregion GetSessionsList
	#region GetAdWatchingAvailable
	public static void GetAdWatchingAvailable(Dictionary<string, string> parameters, Action<string> resultReceiver)
	{
		BaseComponentClass.instanceForCoroutine.StartCoroutine (GetAdWatchingAvailableInfo(parameters, resultReceiver));
	}
	
	// answer: "key=value;key=value;..."
	public static IEnumerator GetAdWatchingAvailableInfo(Dictionary<string, string> parameters, Action<string> resultReceiver)
	{
		// Unlike the other requests, this one does no IsCanExecuteServerOperation check and leaves
		// the success flag alone. resultReceiver is called unconditionally, so it must not be
		// null. It gets the raw "key=value;" text, or an empty string on error.
		WWWForm form = new WWWForm ();
		foreach (KeyValuePair<string, string> parameter in parameters)
			form.AddField (parameter.Key, parameter.Value);
		
		// The service path is appended straight after server_url, so server_url has to end with
		// its own separator. The game ID travels as the gid query parameter.
		WWW request = new WWW (DortadorServerComponent.componentParameters.server_url + "services/ad_watching_service.php?gid=" + DortadorServerComponent.componentParameters.gameId, form);
		yield return request;
		if(request.error!=null)
			Debug.Log("Ad watching request error:"+request.error);
		resultReceiver(request.error == null ? request.text : string.Empty);
	}
	#endregion GetAdWatchingAvailable
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
