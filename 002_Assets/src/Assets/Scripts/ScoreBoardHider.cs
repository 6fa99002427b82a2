using UnityEngine;
using System.Collections.Generic;

// Statistic menu: hides the scoreboards scrolled up under the scores header
public class ScoreBoardHider : MonoBehaviour
{
	public List<GameObject> scoreboards = new List<GameObject>();
	public float maxVisibleY = 1.2f; // the header stands at 1.58, the first scoreboard at 1.0

	void Update()
	{
		for (int i = 0; i < scoreboards.Count; i++)
		{
			bool isVisible = transform.localPosition.y + scoreboards[i].transform.localPosition.y < maxVisibleY;
			if (scoreboards[i].activeSelf != isVisible)
				scoreboards[i].SetActive(isVisible);
		}
	}
}
