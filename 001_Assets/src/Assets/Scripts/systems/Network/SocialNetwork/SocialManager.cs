/*
 * Lazily builds a singleton object that survives scene loads and hands out SocialEntity instances
 * from a static dictionary keyed by network. For a network's friends it requests photos through
 * AvatarsCache and stores each texture on the friend's SocialData when it arrives.
 */
using System.Collections.Generic;

using UnityEngine;

// Keeps one SocialEntity per social network (children of its object) and fills the friends' photos after they are read
public class SocialManager : MonoBehaviour
{
	private static SocialManager _instance;
	private static Dictionary<SocialNet, SocialEntity> entities = new Dictionary<SocialNet, SocialEntity>();

	public static SocialManager instance
	{
		get
		{
			if ( _instance == null )
			{
				_instance = new GameObject("SocialManager") .AddComponent<SocialManager>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	public static SocialEntity GetEntityByNet( SocialNet net )
	{
		SocialEntity entity;
		// An entry that is missing, or that compares equal to null, is recreated through
		// SocialEntity.Create and stored.
		if ( !entities.TryGetValue( net, out entity ) || entity == null )
			entities[net] = entity = SocialEntity .Create( net );
		return entity;
	}

	public static void UpdateFriends( SocialNet net )
	{
		SocialEntity entity = GetEntityByNet( net );
		if ( entity == null )
			return;

		foreach ( SocialData friend in entity .GetFriendsData() )
		{
			// The copy to a local gives each callback its own friend instead of the shared loop
			// variable.
			SocialData current = friend;
			AvatarsCache .AddTextureLoadJob( current.photoLink, current.socialId, (photo_mat, social_id) =>
			{
				current.photo_texture = (Texture2D) photo_mat .mainTexture;
			});
		}
	}
}
