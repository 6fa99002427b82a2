/*
 * Downloads an image on a shared component's coroutine and sets it as the renderer's main texture,
 * optionally caching it. An empty or null URL starts nothing.
 */
using UnityEngine;
using System.Collections;

// Загрузка фотографии игрока по ссылке в материал рендерера, с сохранением в кэш фотографий LocalFriends
public class PhotoLoader
{
	public static void setPhotoUrl(string photoUrl, bool isNeedSaveToCache, Renderer destinationRenderer)
	{
		if (!string.IsNullOrEmpty(photoUrl))
			BaseComponentClass.instanceForCoroutine.StartCoroutine(loadPhoto(photoUrl, isNeedSaveToCache, destinationRenderer));
	}

	static IEnumerator loadPhoto(string photoUrl, bool isNeedSaveToCache, Renderer destinationRenderer)
	{
		WWW request = new WWW(photoUrl);
		yield return request;
		// A renderer destroyed during the download also ends the load, with only a log line.
		if (request.error != null || destinationRenderer == null)
		{
			Debug.Log("Photo loading error: " + request.error);
			yield break;
		}
		destinationRenderer.material.mainTexture = request.texture;
		if (isNeedSaveToCache)
			LocalFriends.SavePhotoToCache(photoUrl, request.texture);
	}
}
