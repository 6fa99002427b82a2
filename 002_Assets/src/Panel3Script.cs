/*
 * Panel3Script builds a side panel from a centre strip and a narrow edge strip, each a GUITexture
 * object. isLeft decides which screen side the panel is anchored to, and which side of the centre
 * the edge goes on.
 */
using UnityEngine;

public class Panel3Script : GUIObject {

	public Rect rect;
	
	public Texture2D edgeTex = null;
	public Texture2D centerTex = null;
	public Texture2D leftArrowButtonTex = null; 
	public Texture2D rightArrowButtonTex = null;
	
	// Тру для левой панели и false для правой
	public bool isLeft = false;
	
	private GameObject centerPanel = null;
	private GameObject edgePanel = null;
	private GameObject leftButton = null;
	private GameObject rightButton = null;

	// Ширина края без учета скетча
	private float edgeWidth = 0.034f;

	// Use this for initialization
	public void Start () 
	{
		SetGuiRect(rect);

		// Создаем центр и края
		centerPanel = CreateObjectWithGUITexture("CenterPanel", centerTex, 0.10F);
		edgePanel = CreateObjectWithGUITexture("EdgePanel", edgeTex, 0.10F);
		
		// The centre takes the full panel width minus the edge width, so the two strips together
		// are exactly guiRect.width wide.
		float widthForCenterPanel = guiRect.width - GetTrueX(edgeWidth);

		// Устанавливаем край и центр на свои места
		if (isLeft) {
			// Left panel: the centre starts at guiRect.x and the edge follows it on the right.
			edgePanel.guiTexture.pixelInset = new Rect(guiRect.x + widthForCenterPanel, guiRect.y, 
			                                           GetTrueX(edgeWidth), guiRect.height);
			centerPanel.guiTexture.pixelInset = new Rect(guiRect.x, guiRect.y, 
			                                             widthForCenterPanel, guiRect.height);
		} else {
			// Right panel: both strips are placed back from GetX(1.0f) instead of from guiRect.x,
			// with the edge on the centre's left.
			edgePanel.guiTexture.pixelInset = new Rect(GetX(1.0f) - widthForCenterPanel - GetTrueX(edgeWidth), guiRect.y, 
			                                           GetTrueX(edgeWidth), guiRect.height);
			centerPanel.guiTexture.pixelInset = new Rect(GetX(1.0f) - widthForCenterPanel, guiRect.y, 
			                                             widthForCenterPanel, guiRect.height);
		} 
	}
}
