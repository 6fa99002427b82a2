/*
 * Hands callers a material showing a downloaded photo and caches the materials in a static
 * dictionary keyed by social id. A cache hit calls back at once. A miss starts a coroutine that
 * calls back only after a successful download.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

// Loads the social photos by their links into materials, once per social id, and hands them to the callers
public static class AvatarsCache
{
	private static Dictionary<string, Material> avatars = new Dictionary<string, Material>();

	public static void AddTextureLoadJob( string photoLink, string socialId, System.Action<Material, string> finish_act )
	{
		Material photo_mat;
		// The key is the social id, not the link, so a new photo link for a cached id still
		// returns the old material.
		if ( avatars.TryGetValue( socialId, out photo_mat ) )
			finish_act( photo_mat, socialId );
		else
			BaseComponentClass.instanceForCoroutine .StartCoroutine( LoadTexture( photoLink, socialId, finish_act ) );
	}

	private static IEnumerator LoadTexture( string photoLink, string socialId, System.Action<Material, string> finish_act )
	{
		WWW request = new WWW( photoLink );
		yield return request;

		// On a failed download finish_act is never called and nothing is cached, so the next
		// request for that id tries again.
		if ( string.IsNullOrEmpty( request.error ) )
		{
			Texture2D photo = new Texture2D( 2, 2, TextureFormat.RGBA32, false );
			photo .LoadImage( request.bytes );
			Material photo_mat = new Material( Shader.Find("Unlit/Texture") );
			photo_mat.mainTexture = photo;
			avatars[socialId] = photo_mat;
			finish_act( photo_mat, socialId );
		}
		else
			Debug .Log( "Avatar of " + socialId + " not loaded: " + request.error );

		request .Dispose();
	}
}
