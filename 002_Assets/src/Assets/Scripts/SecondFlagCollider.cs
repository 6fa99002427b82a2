using UnityEngine;

/// <summary>
/// Holds only a link to a FlagMover; Start and Update are empty.
/// </summary>
public class SecondFlagCollider : MonoBehaviour 
	{
	// link to FlagMover script - for using his own collider
	public FlagMover linkToScript;
	
	void Start()
		{
	
		}

	void Update()
		{
	
		}
	}
