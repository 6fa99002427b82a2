/*
 * Panel2Script declares inspector references for two buttons with male and female textures. Start
 * only runs GUIObject's base setup, and the Update body is empty.
 */
using UnityEngine;

public class Panel2Script : GUIObject {

	public GameObject leftButtonTexture = null;
	public GameObject rightButtonTexture = null;
	public TextMesh leftButtonText = null;
	public TextMesh rightButtonText = null;
	
	public Texture2D femaleNoneActiveTex = null;
	public Texture2D femaleActiveTex = null;
	public Texture2D maleNoneActiveTex = null;
	public Texture2D maleActiveTex = null;

	private ChooseTeamInterfaceScript chooseTeamInterface;
	private bool selectMale;
	private bool selectMaleAtLast;
		
	// Use this for initialization
	public void Start () 
	{
		base.Start();
	}
	
	// Update is called once per frame
	public void Update () 
	{
	}
}
