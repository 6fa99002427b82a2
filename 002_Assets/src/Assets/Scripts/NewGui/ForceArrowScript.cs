/*
 * Sizes a segmented force arrow between zero and maxLength, using segments from the
 * ForceArrowClassScript base; SetLength clamps the length, moves the tip segment there and
 * recolours it.
 */
using UnityEngine;

public class ForceArrowScript : ForceArrowClassScript {
	public float currentLength;
	private float maxLength = 3f;
	private float platformMultiplier = 1f;

	public override int GetHighVisibleID() {
		// Length 2 of 4 with 33 segments gives (int)16.5 - 1 = 15.
		int idHigh = (int)(currentLength / maxLength * segmentCount) - 1;
		if (idHigh < 0) { idHigh = 0; }
		return idHigh;
	}

	public override void GetSegmentCount() {
		segmentSize = 0.4f;
		segmentScale = 0.3f;

		// With the maxLength of 4 set in Start, round(4 / 0.12) gives 33.
		segmentCount = (int)Mathf.Round(maxLength / (segmentScale * segmentSize));
	}

	public override Color GetColor(float value) {
		// Green falls from 1 as value nears segmentCount - 7 and drops to 45% from three quarters
		// on, shifting yellow toward red.
		float intensity = 1f - value / (segmentCount - 7);

		float dimmer = 1f;
		if (value / (segmentCount - 7) >= 0.75f) { dimmer = 0.45f; }

		return new Color(1, intensity * dimmer, 0);
	}

	public float GetCurrentLength() {
		return currentLength * platformMultiplier;
	}

	public void Start() {
		// Set before base.Start, so anything it derives from maxLength sees 4.
		maxLength = 4f;
		platformMultiplier = 0.75f;
		base.Start();

		for (int i = 0; i < segmentCount; i++) {
			segments[i].transform.localPosition = new Vector3(0, 0, segmentScale / 2 + i * (segmentScale * segmentSize));
		}
		segments[segmentCount - 1].transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));

		SetLength(maxLength / 2f);
	}

	public void SetLength(float newLength) {
		if (newLength > maxLength) { newLength = maxLength; }

		if(newLength >= 0) {
			currentLength = newLength;

			ShowArrow();
			
			float k = (currentLength / maxLength * segmentCount);

			segments[segmentCount - 1].GetComponent<MeshRenderer>().material.color = GetColor(k - 7);
			segments[segmentCount - 1].transform.localPosition = new Vector3(0, 0, currentLength);
		}
	}
}
