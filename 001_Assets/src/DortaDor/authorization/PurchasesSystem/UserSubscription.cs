/*
 * Keeps the user's subscription state in static fields and syncs it with the server through
 * coroutines run on BaseComponentClass.instanceForCoroutine. UpdateSubscriptionOnServer writes the
 * subscription date to preferences under the user id and clears it only after the server accepts
 * it. ResolveUnsendedSubscriptions can therefore resend a date left behind by an interrupted send.
 * CheckSubscriptionOnServer turns the server's reply into subscriptionState and
 * subscriptionExpirationDate, and getTimeFromServer fills currentServerTime. Debug builds send to
 * the sandbox URLs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class UserSubscription : MonoBehaviour 
{
	public static SubscriptionState subscriptionState = SubscriptionState.Expired;
	/// <summary>
	/// Holds the local time at which the class was initialized, until a successful check replaces
	/// it with the server's date.
	/// </summary>
	public static System.DateTime subscriptionExpirationDate = new System.DateTime(System.DateTime.Now.Ticks);
	public static System.DateTime currentServerTime;

	public static string subscriptionProductId = string.Empty;

	public delegate void CheckSubscriptionDelegate(SubscriptionState updateResult);
	public delegate void ResolveSubscriptionDelegate(ResolveSubcriptionResult resolveResult);
	public delegate void UpdateSubscriptionDelegate(UpdateSubscriptionResult updatingResult);
	public delegate void RequestServerTimeDelegate(TimeRequestResult requestResult);
	/// <summary>
	/// Holds the callback of the latest getTimeFromServer call; a second call made before the first
	/// reply arrives replaces the callback that reply will invoke.
	/// </summary>
	public static RequestServerTimeDelegate getTimeRequest;


	public enum SubscriptionState
	{
		AddedTrial,
		NotExpiredTrial,
		NotExpired,
		ExpiredTrial,
		Expired,
		/// <summary>
		/// Completed and Unknown are aliases of AddedTrial (value 0), so they compare equal to it
		/// and to a default SubscriptionState.
		/// </summary>
		GetStatusFailed, Completed = AddedTrial, Unknown = AddedTrial
	}

	public enum ResolveSubcriptionResult
	{
		ResolvingFailed,
		SuccessResolved,
		NothingToResolve
	}

	public enum UpdateSubscriptionResult
	{ 
		UpdatingFailed,
		UpdatedSucessfull
	}

	public enum TimeRequestResult
	{
		TimeRequestSuccessfull,
		TimeRequestFailed
	}

	public static void UpdateSubscription(string userId,System.DateTime subscriptionDate,int expirationPeriod,UpdateSubscriptionDelegate resultDelegate = null)
	{
		BaseComponentClass.instanceForCoroutine.StartCoroutine(UpdateSubscriptionOnServer(userId,subscriptionDate,expirationPeriod,resultDelegate));
	}


	public static IEnumerator UpdateSubscriptionOnServer(string userId,System.DateTime subscriptionDate,int expirationPeriod,UpdateSubscriptionDelegate resultReceiver = null)
	{
		// Saved before sending, so a failed or interrupted request leaves the date behind for
		// ResolveUnsendedSubscriptions.
		BaseFunctions.SetStringToPreferences(userId,subscriptionDate.ToString("MM/dd/yyyy HH:mm:ss",CultureInfo.InvariantCulture));

		WWWForm form = new WWWForm();
		form.AddField("userId",userId);
		// Dates are sent as MM/dd/yyyy HH:mm:ss in the invariant culture, the same format
		// ResolveUnsendedSubscriptions parses back.
		form.AddField("subscriptionDate",subscriptionDate.ToString("MM/dd/yyyy HH:mm:ss",CultureInfo.InvariantCulture));
		form.AddField("expirationPeriod",expirationPeriod.ToString());



		string requestUrl = string.Empty;

		if(PluginParameters.pluginParameters.isDebugBuild)
			requestUrl = DortadorServerComponent.componentParameters.URL_SEND_SUBSCRIPTION_SANDBOX;
		else
			requestUrl = DortadorServerComponent.componentParameters.URL_SEND_SUBSCRIPTION;


		WWW request = new WWW(requestUrl,form);
		
		yield return request;
		
		if (request.error != null)
		{
			// ошибка
			
			Debug.Log("Update Subscription error:" + request.error.ToString());

			if(resultReceiver!=null)
				resultReceiver.Invoke(UpdateSubscriptionResult.UpdatingFailed);
			
		}
		else
		{
			// ответ успешный

			if(resultReceiver!=null)
				resultReceiver.Invoke(UpdateSubscriptionResult.UpdatedSucessfull);

			// An empty value marks the date as delivered, and ResolveUnsendedSubscriptions treats
			// an empty string as nothing pending.
			BaseFunctions.SetStringToPreferences(userId,string.Empty);		
		}
	}

	public static void CheckSubscription(string userId,System.DateTime currentDate,int trialPeriod,CheckSubscriptionDelegate resultDelegate)
	{
		BaseComponentClass.instanceForCoroutine.StartCoroutine(CheckSubscriptionOnServer(userId,currentDate,trialPeriod,resultDelegate));
	}


	public static IEnumerator CheckSubscriptionOnServer(string userId,System.DateTime currentDate,int trialPeriod,CheckSubscriptionDelegate resultReceiver)
	{
		WWWForm form = new WWWForm();
		form.AddField("userId",userId);
		form.AddField("expirationDate",currentDate.ToString("MM/dd/yyyy HH:mm:ss",CultureInfo.InvariantCulture));
		form.AddField("trialPeriod",trialPeriod.ToString());


		string requestUrl = string.Empty;

		if(PluginParameters.pluginParameters.isDebugBuild)
			requestUrl = DortadorServerComponent.componentParameters.URL_GET_SUBSCRIPTION_SANDBOX;
		else
			requestUrl = DortadorServerComponent.componentParameters.URL_GET_SUBSCRIPTION;


		WWW request = new WWW(requestUrl,form);
		
		yield return request;
		
		if (request.error != null)
		{
			// ошибка
			
			Debug.Log("Check Subscription error:" + request.error.ToString() + " " + request.text + " url:" + request.url);

			// On a network error, subscriptionState and subscriptionExpirationDate keep their
			// previous values.
			if(resultReceiver!=null)
				resultReceiver.Invoke(SubscriptionState.GetStatusFailed);
			
		}
		else
		{
			// ответ успешный

			string[] answer = request.text.Split('@');

			// The reply is expected as state@time, with the time in yyyy/MM/dd HH:mm:ss. answer[0]
			// selects the state and answer[1] becomes subscriptionExpirationDate. A reply without
			// '@' gives Expired locally and GetStatusFailed to the caller.
			if(answer.Length>1)
			{
				// The date is parsed before the state is matched, so an unrecognized state still
				// updates subscriptionExpirationDate.
				subscriptionExpirationDate = System.DateTime.ParseExact(answer[1],"yyyy/MM/dd HH:mm:ss",CultureInfo.InvariantCulture);

				switch(answer[0])
				{
					case "AddedTrial": subscriptionState = SubscriptionState.AddedTrial;resultReceiver.Invoke(SubscriptionState.AddedTrial);
					break;
					case "NotExpiredTrial": subscriptionState = SubscriptionState.NotExpiredTrial;resultReceiver.Invoke(SubscriptionState.NotExpiredTrial);
					break;	
					case "NotExpired": subscriptionState = SubscriptionState.NotExpired;resultReceiver.Invoke(SubscriptionState.NotExpired);
					break;
					case "Expired": subscriptionState = SubscriptionState.Expired;resultReceiver.Invoke(SubscriptionState.Expired);
					break;	
					case "ExpiredTrial": subscriptionState = SubscriptionState.ExpiredTrial;resultReceiver.Invoke(SubscriptionState.ExpiredTrial);
					break;

					// An unrecognized state is stored as Expired, while the caller is told
					// GetStatusFailed.
					default : subscriptionState = SubscriptionState.Expired;resultReceiver.Invoke(SubscriptionState.GetStatusFailed);
				break;
				}
			}
			else
			{
				subscriptionState = SubscriptionState.Expired;
				resultReceiver.Invoke(SubscriptionState.GetStatusFailed);
			}
		}
	}





	public static void ResolveUnsendedSubscriptions(string userId,int expirationPeriod,ResolveSubscriptionDelegate resultReceiver)
	{
		Debug.Log("Resolving Unsended subscription");

		// This is the pending date left by UpdateSubscriptionOnServer, or empty when nothing is
		// pending.
		string unsendedDateString = BaseFunctions.GetStringFromPreferences(userId,string.Empty);
		string status = string.Empty;

		// A second pending record may sit under productId:socialId, stored as date;status; when it
		// exists, its date replaces the one read above.
		if(BaseFunctions.isPreferencesContainsKey(subscriptionProductId + ":" + ExtendedUser.mainUser.socialId) && !string.IsNullOrEmpty(subscriptionProductId))
		{
			Debug.Log("Unsended WinSubscription detected");

			string[] unsendedSubscription = BaseFunctions.GetStringFromPreferences(subscriptionProductId + ":" + ExtendedUser.mainUser.socialId,string.Empty).Split(";"[0]);

			unsendedDateString = unsendedSubscription[0];
			status = unsendedSubscription[1];
		}

		// && binds tighter than ||, so the date is resent when a pending date exists or the status
		// is "started".
		if(unsendedDateString != string.Empty && unsendedDateString != null || status != string.Empty && status == "started")
		{
			BaseComponentClass.instanceForCoroutine.StartCoroutine(
				
				UpdateSubscriptionOnServer(
					userId,
					System.DateTime.ParseExact(unsendedDateString,"MM/dd/yyyy HH:mm:ss",CultureInfo.InvariantCulture)
				,expirationPeriod,
				delegate(UpdateSubscriptionResult updatingResult)
				{
					switch(updatingResult)
					{
						case UpdateSubscriptionResult.UpdatingFailed:resultReceiver.Invoke(ResolveSubcriptionResult.ResolvingFailed);
							break;
						case UpdateSubscriptionResult.UpdatedSucessfull:
									
								// The productId:socialId record is removed only when status was
								// read from it.
								if(status != string.Empty)
									BaseFunctions.RemoveStringFromPreferences(subscriptionProductId + ":" + ExtendedUser.mainUser.socialId);

								resultReceiver.Invoke(ResolveSubcriptionResult.SuccessResolved);

							break; 
					}
				}
				)
			);
		}
		else
			resultReceiver.Invoke(ResolveSubcriptionResult.NothingToResolve);
		
	}

	// TIME

	public static void getTimeFromServer(RequestServerTimeDelegate timeRequestFunction)
	{
		getTimeRequest = timeRequestFunction;

		BaseComponentClass.instanceForCoroutine.StartCoroutine(getTimeFronServerEnumerator());
	}
	
	private static IEnumerator getTimeFronServerEnumerator()
	{
		WWW request = new WWW(DortadorServerComponent.componentParameters.URL_GET_TIME);
		yield return request;
				
		if (request.error != null || request.text == null)
		{
			// ошибка
			
			Debug.Log("Parsing Server Time Error:" + request.error);

			getTimeRequest.Invoke(TimeRequestResult.TimeRequestFailed);

			yield break;
		}
		else
		{
			// The exact format needs two-digit fields throughout.
			if(System.DateTime.TryParseExact (request.text, "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out currentServerTime))
			{
				getTimeRequest.Invoke(TimeRequestResult.TimeRequestSuccessfull);
			}
			else
			{
				try
				{
					Debug.Log("Time From Server:" + request.text + ", parsed:" + currentServerTime);

					// This fallback handles replies the exact format rejects, such as a one-digit
					// month or hour. The text is split at the space; the date part is read as
					// month/day/year and the time part as hour:minute:second. Any malformed part
					// throws and is reported as TimeRequestFailed.
					string[] response = request.text.Split(" "[0]);
					string[] time = response[1].Split(":"[0]);
					string[] date = response[0].Split("/"[0]);

					currentServerTime = new System.DateTime(System.Convert.ToInt32(date[2]),System.Convert.ToInt32(date[0]),System.Convert.ToInt32(date[1]),System.Convert.ToInt32(time[0]),System.Convert.ToInt32(time[1]),System.Convert.ToInt32(time[2]));


					getTimeRequest.Invoke(TimeRequestResult.TimeRequestSuccessfull);
				}
				catch (System.Exception e)
				{
					Debug.Log("Parsing Server Time Error:" + e.Message);

					getTimeRequest.Invoke(TimeRequestResult.TimeRequestFailed);
				}
			}	
		}
	}

}
