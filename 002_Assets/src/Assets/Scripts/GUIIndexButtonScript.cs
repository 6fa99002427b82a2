using UnityEngine;

// Menu and dialog button: OnMouseClick passes its index on (menu tasks, WindowManager.ButtonOKConfirmBox ...)
public class GUIIndexButtonScript : MonoBehaviour
{
	public int index;
}
