using UnityEngine;

//	Компонент для настройки видимости объекта и всех его дочерних объектов.
public class MeshObjectScript : MonoBehaviour {
	public MeshObjectScript() {}
	
	public void SetVisible (bool visible)
	{
		// Includes this object's own renderer. GetComponentsInChildren skips inactive children by
		// default, so they keep their state.
		Renderer[] componentsInChildren = gameObject.GetComponentsInChildren<Renderer>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			componentsInChildren[i].enabled = visible;
		}
	}
}
