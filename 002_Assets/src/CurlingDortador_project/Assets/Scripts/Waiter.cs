/*
 * Loading screen that fills a progress display from the streaming progress of two scenes, then
 * loads the main menu and stays alive across scene loads until Destroy removes it.
 */
using UnityEngine;

public class Waiter : MonoBehaviour
{
    static public  Waiter   ins;
	public Transform		t_label;
	public Transform		t_loader;
	public Transform		t_stone;
	public Transform		t_back;
	
	public AsyncOperation   loader;
	
	public	float	tm = 0;
	float   sc_k = 0;

	private void Start() {
		ins = this;
		
		tm = 0;
		
		// Width factor relative to an 8:9 screen; for 1920x1080, 1.778 / 0.889 gives 2, so the
		// background is twice as wide.
		sc_k = 0f + Screen.width / (0f + Screen.height) / (8f/9);

		Vector3 scale = t_back.localScale;
		t_back.localScale = new Vector3(scale.x * sc_k, scale.y, scale.z);

        DontDestroyOnLoad(gameObject);
	}
	private void Update() {
		// Once loading has started, Update does nothing further.
		if (loader != null){
			if (loader.isDone){
			}
		} else {
			// Progress runs from 0 to 1, moving the stone from x = -8.5 to -0.2 and brightening
			// the background from 0.1 to full grey.
			tm = (Application.GetStreamProgressForLevel("MainMenu") +
			      Application.GetStreamProgressForLevel("GameScene")) * 0.5f;
			Vector3   pos = t_stone.localPosition;
			t_stone.localPosition = new Vector3(-8.5f + 8.3f * tm, pos.y, pos.z);
			
			float   v = 0.1f + 0.9f * tm;
			t_back.GetComponent<Renderer>().material.color = new Color(v, v, v, 1f);
			
			if (Application.CanStreamedLevelBeLoaded(1) &&
			    Application.CanStreamedLevelBeLoaded(2)){
				loader = Application.LoadLevelAsync("MainMenu");
			}
		}
    }

	static public void Destroy() {
		if (ins != null) {
			Destroy(ins.gameObject);
		}
	}
}
