/*
 * Builds a banner object with two SimpleAlpha materials and five pairs of child strips stacked
 * evenly over a height of 2. In each pair one strip is upright and one is flipped 180 degrees
 * about X. The static show and scroll times default to 3 and 1.
 */
using UnityEngine;

public class scroll_baner : MonoBehaviour
{
	public int side;
	
	public Material mat_side0;
	public Material mat_side1;

	public Transform[] tr_strips;
	public int cnt_strip;
	public float tm_show;
	public float tm_scroll;
	
	public static float tm0_show = 3.0f;
	public static float tm0_scroll = 1.0f;
	
	/// <summary>
	/// Sets the position and yaw only, then runs init, which must run before the banner is used.
	/// </summary>
	public static scroll_baner create( UnityEngine.Vector3 _pos, float _rot ) {
		GameObject g = new GameObject("scroll_baner");
		g.transform.position = _pos;
		g.transform.eulerAngles = new Vector3( 0, _rot, 0 );
		scroll_baner b = g.AddComponent<scroll_baner>();
		b.init();
		return b;
	}

	void init() {
		tm_show = 0.0f;
		tm_scroll = 0.0f;
		side = 0;
		
		mat_side0 = new Material( Shader.Find("SimpleAlpha") );
		mat_side1 = new Material( Shader.Find("SimpleAlpha") );
		
		float ln = 2.0f;
		cnt_strip = 5;
		tr_strips = new Transform[cnt_strip * 2];
		for (int i = 0; i < cnt_strip * 2; i++) {
			bool small = (i % 2) == 0;
			int n = (int)(i / 2);
			tr_strips[i] = new GameObject( "strip " + n + (small ? "a" : "b") ).transform;
			tr_strips[i].SetParent( transform, false );
			// Both strips of a pair share a height of n * 0.4; for example i = 3 gives n = 1,
			// named "strip 1b", at height 0.4 and flipped.
			tr_strips[i].localPosition = new Vector3( 0, ln / cnt_strip * n, 0 );
			tr_strips[i].localEulerAngles = new Vector3( small ? 0 : 180, 0, 0 );
			make_mesh( tr_strips[i].gameObject );
		}
	}

	public void make_mesh( GameObject _go )
	{
	}
	
	public void make_scroll( bool _is_immed )
	{
	}

	void Update() {
	}
}
