using UnityEngine;

// GUITexture element of a legacy panel placed at its guiRect
public class GUITextureObject : GUIObject
{
	public void SetGuiTexture(Texture texture)
	{
		gameObject.guiTexture.texture = texture;
		UpdateRect();
	}
}
