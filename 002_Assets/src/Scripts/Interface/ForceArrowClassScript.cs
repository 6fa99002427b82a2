/*
 * Base component for a segmented arrow. Start creates segmentCount objects from three prefabs
 * under this transform: a start piece, middle pieces, and a cap placed last. Subclasses set the
 * count and the visible extent through GetSegmentCount and GetHighVisibleID. ShowArrow then shows
 * the segments below that index plus the cap.
 */
using UnityEngine;

public class ForceArrowClassScript : MonoBehaviour 
{
	
	public GameObject arrowCapPrefab;
	public GameObject arowSegmentPrefab;
	public GameObject arrowStartPrefab;

	[HideInInspector]
	public float segmentScale;
	[HideInInspector]
	public float segmentSize;
	[HideInInspector]
	public int segmentCount;
	
	[HideInInspector]
	public GameObject[] segments;
	
	[HideInInspector]
	public Transform thisTransform;
	[HideInInspector]
	public GameManagerScript gms;

	[HideInInspector]
	public bool isVisible;

	public virtual int GetHighVisibleID()
	{
		return 0;
	}

	public virtual void GetSegmentCount()
	{
		segmentSize = 0;
		segmentScale = 0.3f;
		segmentCount = 0;
	}

	public void HideArrow()
	{
		isVisible = false;
		for (int i = 0; i < segmentCount; i++)
		{
			segments[i].GetComponent<Renderer>().enabled = false;
		}
	}

	public void ShowArrow()
	{
		int topVisiblePartID = GetHighVisibleID();

		isVisible = true;
		

		for (int i = 0; i < topVisiblePartID; i++)
		{
			segments[i].GetComponent<Renderer>().enabled = true;
		}
		for (int i = topVisiblePartID; i < segmentCount; i++)
		{
			segments[i].GetComponent<Renderer>().enabled = false;
		}

		// The cap is shown only when at least one segment is visible, so an index of zero hides
		// the whole arrow.
		if (topVisiblePartID > 0)
		{
			segments[segmentCount - 1].GetComponent<Renderer>().enabled = true;
		}
		else
		{
			segments[segmentCount - 1].GetComponent<Renderer>().enabled = false;
		}
	}
	
	public virtual Color GetColor(float value)
	{
		// With 18 segments the divisor is 11: value 0 gives (1, 1, 0.5), and value 5.5 gives green
		// 0.5 and blue 0.
		float g = 1 - value / (segmentCount - 7);
		float b = 0.5f - value / (segmentCount - 7);
		return new Color(1, g, b);
	}
	
	public GameObject CreateSegment(GameObject segmentPrefab)
	{		
		GameObject newSegment = Instantiate(segmentPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		newSegment.transform.parent = thisTransform;
		// Only X and Z are scaled by segmentScale; the height stays 1.
		newSegment.transform.localScale = new Vector3(segmentScale, 1, segmentScale);
		return newSegment;
	}
	
	public void Start() 
	{
		GetSegmentCount();
		// Nothing is built unless all three prefabs are assigned. thisTransform must be set before
		// CreateSegment, which parents each new segment to it.
		if (arrowCapPrefab && arowSegmentPrefab && arrowStartPrefab)
		{
			thisTransform = gameObject.transform;
			// Needs a scene object named GameManager that carries GameManagerScript.
			gms = GameObject.Find("GameManager").GetComponent<GameManagerScript>();
			thisTransform.position = Vector3.zero;
			segments = new GameObject[segmentCount];
			
			//Стартовый сегмент
			segments[0] = CreateSegment(arrowStartPrefab);
			segments[0].GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0);
			
			//Концентрические сегменты
			for (int i = 1; i < segmentCount-1; i++)
			{
				segments[i] = CreateSegment(arowSegmentPrefab);
				// Segments 1 to 7 are transparent white; from 8 on the colour uses i - 7, so
				// segment 8 gets GetColor(1).
				if (i > 7)
				{
					segments[i].GetComponent<Renderer>().material.color = GetColor((float)i-7);	
				}
				else
				{				
					segments[i].GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0);
				}
			}
		
			//Конечный сегмент
			segments[segmentCount-1] = CreateSegment(arrowCapPrefab);		
		}
	}

	
}
