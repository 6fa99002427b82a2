/*
 * Holds one social-network profile (network, id, name, photo links, gender, install flag) and
 * routes work for it. SendRequest finds the SocialEntity for the profile's network and forwards
 * the request to that entity's SocialInterface. GetPhotoTexture returns the texture already held,
 * or queues a load in AvatarsCache.
 */
using UnityEngine;

using API_dortador.Xml;

using System.Xml.Serialization;

[System.Serializable]
public class SocialData
{
	public SocialNet					net;
	public string					userName			= string.Empty;
	public string					socialId			= string.Empty;  
	public string					photoLink			= string.Empty;

	public string smallPhotoLink = string.Empty;


	public bool						isMale				= true;

    /// <summary>
    /// XmlSerializer skips this field, so a runtime texture is never written out with the profile.
    /// </summary>
    [XmlIgnore]
	public Texture2D				photo_texture		= default(Texture2D);

	public bool						isAppInstalled		= false;



	public	SocialData()
    {
		net					= SocialNet.Unknown;
    }

	public SocialData(SocialNet _net)
	{
        net					= _net;
	}

	public void SendRequest(string message,string imageLink,System.Action<string> finish_act)
	{
		SocialEntity ent		= SocialManager .GetEntityByNet(net);
		// If no entity is registered for net, finish_act gets "FAIL" and no request is sent.
		if ( ent != default(SocialEntity) )
			ent .component .SendRequest( socialId, message, imageLink, finish_act);
		else
			finish_act("FAIL");
	}

	public		void		GetPhotoTexture( System.Action<Texture2D> finish_act, bool force_reload = false )
	{
		if ( photo_texture != default(Texture2D) && force_reload == false )
			finish_act(photo_texture);
		else
			AvatarsCache .AddTextureLoadJob( photoLink, socialId, (photo_mat, social_id) =>
		    {
		    	// The load result is dropped when the returned id differs from this profile's
		    	// socialId, and finish_act then never runs.
		    	if ( social_id == this .socialId )
					finish_act ((Texture2D) photo_mat .mainTexture);
			});
	}

	protected virtual void	LoadPhotoTexture( System.Action<Texture2D> finish_act )
	{
		Texture2D	empty_texture	= default(Texture2D);
		finish_act( empty_texture );
	}
}
