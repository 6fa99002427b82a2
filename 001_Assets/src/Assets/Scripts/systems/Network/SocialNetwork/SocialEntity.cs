/*
 * Runs the login flow for one social network on a GameObject placed under SocialManager, and keeps
 * what that flow learns. Create binds a network to its singleton SocialInterface component. Login
 * queues callbacks and starts LoginEnumerator, which goes through session, permissions, user data,
 * optional localization and friends, waiting on each async callback in turn. OnLoginFinish then
 * reports the outcome to every queued callback and empties the queue. The is_* flags record which
 * steps have completed, and login_result keeps the last outcome for later callers.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using API_dortador;
using API_dortador.Xml;

public class SocialEntity : MonoBehaviour
{
    public	SocialNet				net;
    public	SocialInterface			component;

    public	System.Action					callback_connect;
    /// <summary>
    /// Callbacks waiting on the current login; each one gets (net, result) once, then OnLoginFinish
    /// empties the list.
    /// </summary>
    public	List< System.Action<SocialNet, string> >	loginActs = new List< System.Action<SocialNet, string> >();

    public	bool		is_login_progress;
    public	bool		is_session_opened;
    public	bool		is_permissions_readed;
    public	bool		is_user_readed;
    public	bool		is_friends_readed;

    public	string		login_result						= string.Empty;
    public	string		localization						= string.Empty;

    public	bool		is_loggedin;

    /// <summary>
    /// Starts empty, so IsGranted returns false until CheckPermissions or GetPermissions fills it.
    /// </summary>
    SocialPermission[] permissions = new SocialPermission[0];

    public static SocialEntity Create( SocialNet _net )
    {
        SocialInterface		social	= null;
        SocialEntity		entity	= null;
        
        // Networks without a case here (Unknown, GoogleAccount, XBox, GameCenter) leave social
        // null, so Create logs a warning and returns null.
        switch( _net )
        {
            case SocialNet.Facebook:		social = FacebookComponent .instance;       break;

            case SocialNet.Odnoklassniki:	social = OKComponent .instance;             break;

            case SocialNet.VKontakte:		social = VKComponent .instance;             break;

            case SocialNet.Moymir:			social = MoymirComponent .instance;         break;
        }

        if ( social != null )
        {
            entity		= new GameObject("net_" + _net) { transform = { parent = SocialManager .instance.transform } } .AddComponent<SocialEntity>();
            entity.component	= social;
            entity.net			= _net;
        }
        else
            Debug .LogWarning("Couldn't find component for soc-net \"" + _net + "\"");

        return entity;
    }

    public void Login( System.Action<SocialNet, string> loginAct )
    {
        // Once logged in, the stored login_result is handed back at once, with no network work.
        if( is_loggedin )
        {
            loginAct( net, login_result );
            return;
        }

        // A delegate that is already waiting is not added again, so it is called only once when
        // the login ends.
        if( loginActs.Contains( loginAct ) )
            return;

        loginActs.Add( loginAct );

        if( !is_login_progress && BaseFunctions .IsNetworkAvailable() )
        {
            is_login_progress = true;
            StartCoroutine(LoginEnumerator());
        }
        else
        {
            // If a login is already running or the network is down, this callback is taken back
            // out and told "FAIL" at once; callbacks queued earlier keep waiting.
            loginActs.Remove( loginAct );
            loginAct( net, "FAIL" );
        }
    }

    IEnumerator LoginEnumerator()
    {
        Debug .Log("LoginEnumerator...");
        // async_process links the callbacks to this coroutine: 0 means waiting, 1 success and -1
        // failure. Each step sets it to 0, calls the component, then yields every frame until a
        // callback changes it.
        int  async_process = 1;

        System.Action<bool>	iteraction_act = (result) =>
        {	
            Debug .Log ("iteraction_act result: " + result);

            async_process = result ? 1:-1;
            // On failure the lambda itself ends the login with "FAIL", so the coroutine only has
            // to stop with yield break.
            if ( async_process < 0 )
                this .OnLoginFinish("FAIL");
        };

        async_process	= 0;
        Debug .Log ("Open Session...");
        component .OpenSession(iteraction_act);
        while( async_process == 0 )				yield return false;
        if ( async_process < 0 )				yield break;

        is_session_opened = true;
        async_process	= 0;
        Debug .Log ("read permissions...");
        component .CheckPermissions( (new_permissions) =>
        {
            // A failed permission read does not stop the login: a null result leaves permissions
            // and is_permissions_readed as they were.
            if ( new_permissions != null )
            {
                permissions = new_permissions;
                is_permissions_readed = true;
            }
            async_process = 1;
        });
        while ( async_process == 0 )			yield return false;

        async_process	= 0;
        Debug .Log ("Get User Data Async...");
        component .ReadUserData(iteraction_act);
        while( async_process == 0 )				yield return false;
        if ( async_process < 0 )				yield break;

        is_user_readed	= true;

        SocialData user	= GetUserData();
          
        Debug .Log ("User Data: " + user);

        if ( BaseComponentClass .isWeb )
        {
            async_process	= 0;
            component .ReadLocalization( (result) =>
            {
                Debug .Log ("Social localization: " + result );
                localization = result;
                async_process = 1;
            });
            while( async_process == 0 )			yield return false;
        }

        if ( !IsGranted( SocialPermission .Friends ) )
        {
            Debug .Log ("Get Friends Permissions...");
            async_process	= 0;
            // new SocialPermission[1] holds one default element, which is Friends (value 0), so
            // only the friends permission is requested; the returned array replaces permissions.
            component .GetPermissions( new SocialPermission[1], (new_permissions) =>
            {
                permissions = new_permissions;
                async_process = 1;
            });
            while( async_process == 0 )			yield return false;
        }

        if ( IsGranted( SocialPermission .Friends ) )
        {
            async_process	= 0;
            Debug.Log ("Get Friends Data...");
            component .ReadFriends(iteraction_act);
            while( async_process == 0 )			yield return false;
            if ( async_process < 0 )			yield break;

            if ( async_process > 0 )
            {
                SocialData[] friends		= GetFriendsData();
                Debug .Log ("friends readed: " + friends );

                // is_friends_readed is set only for a non-null, non-empty list, but
                // SocialManager.UpdateFriends runs in either case.
                if ( friends != null )
                if ( friends .Length > 0 )
                    is_friends_readed = true;

                SocialManager .UpdateFriends( net );
            }
        }

        is_loggedin = true;
        OnLoginFinish("SUCCESS");
    }

    public void OnLoginFinish( string result )
    {
        // Clearing the progress flag lets a later Login start a fresh attempt.
        is_login_progress = false;
        login_result = result;
        
        for( int i = 0; i < loginActs.Count; ++i )
            loginActs[i]( net, result );

        loginActs.Clear();
    }

    public void SetConnectionTimeout( float _tm, System.Action<bool> on_timeout )
    {
    }

    public bool IsGranted( SocialPermission _permission )
    {
        bool	to_ret	= false;

        for( int i = 0; i < permissions.Length; ++i )
            if ( permissions[i] == _permission )
            to_ret = true;

        return to_ret;
    }

    public SocialData GetUserData()
    {
        return component .GetUserData();
    }

    public SocialData[] GetFriendsData()
    {
        return component .GetFriends();
    }
}
