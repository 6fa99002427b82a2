/*
 * Shows an in-match quick-chat panel of fixed, localized phrases, plus a speech bubble for phrases
 * received from the opponent. show_infc creates the control only when the opponent advertises a
 * "pVer" value of at least 1. Awake then builds every button, separator and bubble sprite from
 * textures. Picking a phrase sends its id, not its text, so the receiving side maps it to its own
 * localized string in showChatMessage. Static flags let Update close the panel on a later mouse
 * release without reacting to the click that opened it.
 */
using UnityEngine;

public class ChatControl : MonoBehaviour {
	public static ChatControl ins;

	/// <summary>
	/// msg_ids and msgs are parallel arrays: a button's buttonIndex indexes both, and only the id
	/// is passed to the RPC.
	/// </summary>
	public static string[] msg_ids;
	public static string[] msgs;

	public static bool is_visible;
	/// <summary>
	/// is_hidenow carries a mouse release seen at the end of one Update into the next. is_justshow
	/// suppresses that for one frame after SetVisible(true). is_selectbutton makes the next release
	/// only clear the highlight instead of closing the panel.
	/// </summary>
	public static bool is_hidenow = false;
	public static bool is_justshow = false;
	public static bool is_selectbutton = false;

	public Transform bt_base;
	public Transform bt_shadow;
	public ButtonDelegate bt_chat;
	static float bt_space;
	float msg_hei;
	float bot_hhei;
	float top_hhei;

	public Transform msg_base;
	Vector3 msg_position;
	public Transform msg_icon;
	public GameObject textMsg;
	public Vector3 p_text;
	public float tm_show;

	public static string s_opponent_icon = string.Empty;
	public static void show_infc( bool _sw ) {
		if( _sw ) {
			// Creation is skipped unless the opponent exists and its "pVer" custom property is a
			// non-empty string parsing to an integer of at least 1.
			if( ins == null ) {
				if( MasterNetwork.otherPlayer != null ) {
					string pVerSTR = string.Empty;
					if( MasterNetwork.otherPlayer.customProperties.ContainsKey("pVer") ) {
						pVerSTR = MasterNetwork.otherPlayer.customProperties["pVer"].ToString ();
						if( pVerSTR.Length == 0 || int.Parse( pVerSTR ) < 1 ) {
							return;
						}
					} else {
						return;
					}
				} else {
					return;
				}
				GameObject obj = Instantiate( Resources.Load("Prefabs/GameScene/ChatControl") ) as GameObject;
				obj.transform.parent = GameObject.Find("GameInterface").transform;
				// Anchored 0.4 left of getRealXCoordinate(1f) and 0.8 below the top of the text
				// camera's orthographic view.
				obj.transform.position = new Vector3( InterfaceBuilder.getRealXCoordinate(1f)-0.4f, TextCamera.textCameraComponent.orthographicSize-0.8f, 0f );
				// Repeated here so an icon URL stored before the control existed reaches the new
				// msg_icon sprite.
				SetOpponentIcon( s_opponent_icon );
			}
		} else {
			if( ins != null ) {
				Destroy( ins.gameObject );
				// Clearing the stored URL means a later show_infc(true) does not reuse the
				// previous opponent's icon.
				s_opponent_icon = string.Empty;
			}
		}
	}
	/// <summary>
	/// Builds a textured plane under _base whose size follows the texture's pixel size: each pixel
	/// times _scl becomes px_size world units, so a 128-pixel-wide texture at scale 1 is about 1.34
	/// units wide. A negative _scl component mirrors the plane on that axis.
	/// </summary>
	public static Transform make_sprite(Transform _base,Vector3 _pos,Texture _tex,Vector2 _scl){
		Transform obj = ( Instantiate( Resources.Load("Prefabs/Settings/sprite_plane") ) as GameObject).transform;
		obj.parent = _base;
		obj.gameObject.layer = 13;
		obj.localPosition = _pos;
		float px_size = 0.010465116f;

		obj.renderer.material.mainTexture = _tex;
		obj.localScale = new Vector3 ((float)(_scl.x)*_tex.width, (float)(_scl.y)*_tex.height, 1 ) * px_size;
		
		return obj;
	}

	// Use this for initialization
	void Awake () {
		// Every ChatControl that wakes becomes the one reached through ins by the static methods
		// and callbacks.
		ins = this;
		is_visible = false;
		tm_show = 0f;

		msg_ids = new string[] {
			"Chat_Goodluck",
			"Chat_Niceshot",
			"Chat_Wellplayed",
			"Chat_Cool",
			"Chat_Youregood",
			"Chat_Thanks",
			"Chat_Oops",
			"Chat_Unlucky",
			"Chat_Nicetry",
			"Chat_Itsfun",
			"Chat_Hehe",
			"Chat_Goodgame",
			"Chat_Thanksforthefunmatch",
			"Chat_Sorrygottarun",
			"Chat_Curlersrockandroll"
			};
		msgs = new string[ msg_ids.Length ];

		bt_chat.callBack = button_call_chat;

		bt_base = new GameObject("bt_base").transform;		bt_base.transform.localPosition = new Vector3(0,0,0);
		bt_base.parent = transform;
		Texture sep_tex = Resources.Load("Textures/chat/chat_sep") as Texture;
		Vector2 scl = new Vector2(1f,1f);

		bt_space = 0.45f;
		float hpos = -1f;
		float vscl = 1f,vsft = 0.03f;
		Vector2 nscl = new Vector2( scl.x, vscl );
		// Rows are laid out bottom-up: i = 0 takes the last phrase (mi = 14) at y 0.03, and i = 14
		// takes phrase 0 at 0.03 + 0.45 * 14 = 6.33, so the list reads top-down in msg_ids order.
		for( int i=0;i<msgs.Length;i++ ){
			int mi = msgs.Length - i - 1;
			msgs[ mi ] = Localization.GetInstance().GetText( msg_ids[mi] );

			Transform msg_obj = ( Instantiate( Resources.Load("Prefabs/GameScene/chatmesageButton") ) as GameObject).transform;
			msg_obj.parent = bt_base;
			msg_obj.localPosition = new Vector3( hpos, vsft + bt_space * i, -0.2f );
			ButtonDelegate bt_msg = msg_obj.GetComponentInChildren<ButtonDelegate>();
			(bt_msg.collider as BoxCollider).size = new Vector3( 2.5f, bt_space, 0.2f );
			bt_msg.callBack = button_call_message;
			bt_msg.selectDelegate = button_touch_message;
			// buttonIndex holds the phrase index mi rather than the row i, so the callbacks can
			// index msg_ids and msgs directly.
			bt_msg.buttonIndex = mi;

			TextMesh text_ins = bt_msg.transform.GetComponentInChildren<TextMesh>();
			if (text_ins != null) {
				text_ins.text = msgs[bt_msg.buttonIndex];
			}

			// Separators sit halfway between neighbouring rows, one fewer than the rows, so none
			// is placed below the bottom row.
			if( i > 0 ){
				make_sprite( bt_base, new Vector3( hpos, vsft + bt_space*(-0.5f+i), -0.1f ), sep_tex, nscl );
			}
		}
		// With 15 phrases at 0.45 spacing the panel is 6.75 units tall.
		msg_hei = bt_space * msgs.Length;
		Texture top_tex = Resources.Load("Textures/chat/chat_top") as Texture;
		Texture bot_tex = Resources.Load("Textures/chat/chat_bot") as Texture;
		Transform top_obj = make_sprite( bt_base, new Vector3(hpos, -0.15f, 0f), top_tex, new Vector2(scl.x, -vscl) );
		Transform bot_obj = make_sprite( bt_base, new Vector3(hpos, -0.15f+msg_hei, 0f), bot_tex, new Vector2(scl.x, -vscl) );
		// bot_hhei is measured from top_obj and top_hhei from bot_obj; the tile height and tile
		// centre below use them in that form.
		bot_hhei = top_obj.renderer.bounds.size.y;
		top_hhei = bot_obj.renderer.bounds.size.y;
		float tile_hei = msg_hei - (bot_hhei + top_hhei)*0.5f;

		Texture tile_tex = Resources.Load("Textures/chat/chat_tile") as Texture;
		Transform tile_back = make_sprite( bt_base, new Vector3( hpos, -0.15f+msg_hei*0.5f+(bot_hhei-top_hhei)*0.25f, 0f), tile_tex, new Vector2(scl.x,nscl.y) );
		Vector3 scl_tmp = tile_back.localScale;
		// Dividing the y scale by the rendered height and multiplying by tile_hei makes the tile's
		// rendered height equal tile_hei whatever the texture size.
		tile_back.localScale = new Vector3( scl_tmp.x, scl_tmp.y/tile_back.renderer.bounds.size.y * tile_hei, scl_tmp.z );

		// bt_shadow is the highlight strip behind the touched phrase; it is parked at -555 when
		// nothing is selected.
		bt_shadow = make_sprite( bt_base, new Vector3(000, 000, 000f), Resources.Load("Textures/chat/chat_msg_tile") as Texture, new Vector2(75,bt_space*0.45f) );

		// msg_base holds the speech bubble: left and right caps, a tile stretched between them,
		// the text and the opponent icon.
		msg_base = new GameObject("msg_base").transform;		msg_base.parent = transform;
		msg_base.transform.localPosition = new Vector3(0,0,0);

		Vector2 icon_scl = new Vector2(scl.x,-scl.y)*0.65f;
		float base_hei = 4.2f;
		Vector2 msg_pos = new Vector2(0.2f,0);
		Transform msg_left = make_sprite( msg_base, new Vector3( msg_pos.x-base_hei+0.01f, msg_pos.y, 0 ), Resources.Load("Textures/chat/chat_msg_left") as Texture, icon_scl );
		float lf_wid = msg_left.renderer.bounds.size.x;
		Transform msg_right = make_sprite( msg_base, new Vector3( msg_pos.x-0.01f, msg_pos.y, 0 ), Resources.Load("Textures/chat/chat_msg_right") as Texture, icon_scl );
		float rt_wid = msg_right.renderer.bounds.size.x;
		float cp_wid = base_hei - (lf_wid+rt_wid)*0.5f;

		float tile_offset = cp_wid*0.5f - (lf_wid-rt_wid)*4f;
		Transform msg_tile = make_sprite( msg_base, new Vector3( msg_pos.x-tile_offset, msg_pos.y, 0 ), Resources.Load ("Textures/chat/chat_msg_tile") as Texture, icon_scl );
		scl_tmp = msg_tile.localScale;
		// Same rescaling as the panel tile, on x, so the bubble's middle spans cp_wid.
		msg_tile.localScale = new Vector3( scl_tmp.x/msg_tile.renderer.bounds.size.x * cp_wid, scl_tmp.y, scl_tmp.z );
		p_text = new Vector3( msg_pos.x+0.5f-tile_offset, msg_pos.y+0.3f, -0.1f );

		msg_icon = make_sprite( msg_base, new Vector3( msg_pos.x-base_hei+0.5f, msg_pos.y-0.05f, -0.1f ), Resources.Load ("Textures/Network/anan_ava_128") as Texture, nscl );
		textMsg = null;

		// Moving to -555 on every axis is how this file hides objects, instead of disabling them.
		msg_base.position = new Vector3 (-555f, -555f, -555f);
		// Bubble rest position: x 3, with its top at the top of the text camera's view.
		msg_position = new Vector3( 3.0f, TextCamera.textCameraComponent.orthographicSize-Mathf.Abs( msg_right.renderer.bounds.size.y*0.5f ), -1f );
		SetVisible(false);
	}

	// Update is called once per frame
	void Update () {
		// tm_show counts down from the 2.6 set in showChatMessage. In the last 0.7 seconds the
		// bubble slides right at 10 units per second, so at tm_show 0.2 it sits 5 units right of
		// msg_position. Below zero it is parked and its text destroyed, and the negative value
		// stops the countdown.
		if (tm_show > 0f){
			tm_show -= Time.deltaTime;
			float nm_tm = 0.7f;
			if( tm_show < 0 ){
				msg_base.localPosition = new Vector3 (-555f, -555f, -555f);
				Destroy( textMsg );
			}else if( tm_show<nm_tm ){
				Vector3 ofs_pos = new Vector3( (nm_tm-tm_show)*10, 0f, 0f );
				msg_base.position = msg_position+ofs_pos;
			}
		}

		if( is_hidenow && !is_justshow ){
			if( is_selectbutton ){
				bt_shadow.transform.localPosition = new Vector3 (-555f, -555f, -555f);
				is_selectbutton = false;
			}else{
				SetVisible(false);
			}
		}
		if( is_justshow ){
			is_justshow = false;
		}else{
			// A release is recorded only while the panel is visible, and not on the frame after
			// SetVisible(true), so the opening click does not also close it.
			is_hidenow = is_visible && MouseInput.clickInfo[0].isMouseButtonUp;
		}
	}

	/// <summary>
	/// The URL is stored even without an instance so show_infc can apply it later. URLs of length 0
	/// or 1 are ignored, and the friends cache is tried before PhotoLoader.
	/// </summary>
	public static void SetOpponentIcon( string _texurl ){
		s_opponent_icon = _texurl;
		if( ins != null ) {
			if( ins.msg_icon != null ){
				if( ins.msg_icon.renderer != null ){
					if( s_opponent_icon != null && s_opponent_icon.Length > 1
						&& !LocalFriends.LoadPhotoFromCache( s_opponent_icon, ins.msg_icon.renderer ) ){
						PhotoLoader.setPhotoUrl( s_opponent_icon, true, ins.msg_icon.renderer );
					}
				}
			}
		}
	}
	public void SetVisible( bool _vis ){
		if (ins != null) {
			// The panel and the chat button are never shown together; the panel is shifted down by
			// msg_hei so its rows hang below the control's origin.
			bt_base.transform.localPosition = ( _vis ? new Vector3( 0, -msg_hei, 0 ) : new Vector3 (-555, -555, -555) );
			bt_chat.transform.localPosition = ( ! _vis ? new Vector3( 0, 0, 0 ) : new Vector3 (-555, -555, -555) );
			bt_shadow.transform.localPosition = new Vector3 (-555, -555, -555);
			is_visible = _vis;
			is_justshow = is_visible;
			is_selectbutton = false;
		}
	}

	/// <summary>
	/// Incoming text that matches an id is replaced with the local translation; any other string,
	/// including the empty one, is shown as received.
	/// </summary>
	public void showChatMessage( string _msg ){
		Debug.Log ("showChatMessage: " + _msg);
		for( int i=0;i<msg_ids.Length;i++ ){
			if( _msg == msg_ids[i] ){
				_msg = msgs[i];
				break;
			}
		}
		// A new message resets the bubble to rest, replaces earlier text and restarts the
		// 2.6-second timer.
		msg_base.position = msg_position;
		if (textMsg != null)
			Destroy (textMsg);

		textMsg = TextCamera.createTextObject ( GFunc.WrapWord( _msg, 2.8f, 0.09f, false ), new Vector2 (0, 0), 0.09f, Color.white, TextAnchor.UpperCenter, TextAlignment.Center );
		textMsg.transform.parent = msg_base;
		textMsg.transform.localPosition = p_text;
		tm_show = 2.6f;
	}

	public static bool button_call_chat( int _bt ){
		ins.SetVisible( !is_visible );
		return false;
	}
	public static bool button_touch_message( int _bt ){
		// Recomputes the row from buttonIndex with the layout formula of Awake: _bt 14 gives row 0
		// at y 0.03.
		Vector3 pos3d = new Vector3( -1, 0.03f+bt_space*(msgs.Length-_bt-1), -0.2f );
		ins.bt_shadow.localPosition = pos3d;
		is_selectbutton = true;
		return false;
	}
	public static bool button_call_message( int _bt ){
		string msg = string.Empty;
		// An index past the list sends an empty string.
		if( _bt < msgs.Length )
		   msg = msg_ids[_bt];
		Debug.Log ("button_call_message(" + _bt + "): " + msg);
		// With a PhotonView the id goes only to the opponent, so the sender sees no bubble of its
		// own; without one it is shown locally.
		if (RPC_Layer.rpcPhotonView != null) {
			RPC_Layer.rpcPhotonView.RPC ("showChatMessage", MasterNetwork.otherPlayer, msg);
		} else {
			ins.showChatMessage( msg );
		}
		ins.SetVisible( false );
		return false;
	}
}
