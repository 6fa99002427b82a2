/*
 * Plays a looping busy spinner by moving the material's texture offset through nine cells of a 3x3
 * atlas, one step every 0.1 s.
 */
using UnityEngine;

public class BusyAnimation : MonoBehaviour {

	public static Vector2[] offsets = {new Vector2(0,0.66f), new Vector2(0.33f,0.66f), new Vector2(0.67f, 0.66f),
		new Vector2(0,0.33f), new Vector2(0.33f, 0.33f), new Vector2(0.67f, 0.33f),
		new Vector2(0,0.99f), new Vector2(0.33f,0.99f), new Vector2(0.67f, 0.99f)};

	private Material animationMaterial;

	private int currentFrame;
	private float delayBetweenSwitchFrames = 0.1f;
	private float currentTimer;
	
	void Start () {
		currentFrame = 0;
		
		// Reading renderer.material gives this object its own material instance, so other objects
		// using the material keep their offset.
		animationMaterial = renderer.material;
		animationMaterial.mainTextureOffset = offsets[currentFrame];

	}
	
	void Update () {

		if (currentTimer < delayBetweenSwitchFrames) {
			currentTimer += Time.deltaTime;	
		} else {
			currentFrame++;
			
			// Entering the last cell sets the timer to -0.4, so that frame stays for 0.5 s before
			// wrapping back to cell 0.
			if(currentFrame + 1 == offsets.Length){
				currentTimer = -0.4f;
			}else{
				currentTimer = 0;
			}
			
			if (currentFrame >= offsets.Length) {
				currentFrame = 0;	
			}
			animationMaterial.mainTextureOffset = offsets[currentFrame];
			
		}
	
	}

}
