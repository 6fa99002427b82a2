/*
 * Lays the arrow segments out on a half circle of radius 0.8. From a signed angle it shows the
 * part of the arc up to that angle, with the cap at the tip. When the sign changes, the arc is
 * mirrored to the other side.
 */
using UnityEngine;

public class AngularForceArrowScript : ForceArrowClassScript 
{
	
	public float currentAngle;
	private float lastAngle;
	
	private float offset = 6.0f;

	public override int GetHighVisibleID()
	{
		// Example: with 18 segments and an angle of 90, (90 - 6) / 180 * 18 = 8.4, which truncates
		// to 8; angles under 6 degrees clamp to 0.
		int highVisibleID = (int)((Mathf.Abs(currentAngle) - offset) / 180.0f * segmentCount);
		if (highVisibleID < 0)
		{
			highVisibleID = 0;
		}

		return highVisibleID;
	}
	
	public override void GetSegmentCount()
	{
		segmentSize = 10;
		segmentScale = 0.3f;
		// 180 / 10 gives 18 segments.
		segmentCount = (int)Mathf.Round(180/segmentSize);
	}
	
	

	public void SetPosition(GameObject obj, float angle)
	{
		float radius = 0.8f;	//Длина стрелки

		float radAngle = angle * Mathf.Deg2Rad;
		// In the parent's local XZ plane, angle 0 lands at (0, 0, 0.8) and angle 90 at (0.8, 0,
		// 0).
		obj.transform.localPosition = new Vector3(Mathf.Sin(radAngle) * radius, 0,
												  Mathf.Cos(radAngle) * radius);
	}

	//Крутит сегмент в соответствии с углом отклонения
	public void SetRotation(GameObject obj, float angle)
	{
		//Коррекция. Ориентация осуществляется с 90 градусов, а не с нуля.
		float offset;
		if (angle >= 0)
		{
			offset = -90;
		}
		else
		{
			offset = 90;
		}
		
		// Example: angle 30 gives a yaw of -60, and angle -30 gives a yaw of 60.
		obj.transform.rotation = Quaternion.Euler(new Vector3(0,angle + offset, 0));
	}

	public void Start() 
	{
		base.Start();
		lastAngle = 0;

		//Стартовое создание стрелки
		for (int i = 0; i < segmentCount; i++)
		{
			// Segment 0 sits at 0 and the last one at -180, so the arrow starts on the negative
			// side; this local hides the field of the same name.
			float currentAngle = 180.0f * ((float)i / (segmentCount - 1));
			SetPosition(segments[i], -currentAngle);
			SetRotation(segments[i], -currentAngle);
			segments[i].GetComponent<Renderer>().material.color = GetColor(i);
		}
	}

	public void SetAngle(float newAngle)
	{
		// Angles beyond ±180 are ignored and leave the arrow unchanged.
		if (Mathf.Abs (newAngle) <= 180.0f)
		{
			currentAngle = newAngle;
            ShowArrow();
			float topVisiblePartID = Mathf.Abs(currentAngle) / 180.0f * segmentCount;
			segments[segmentCount-1].GetComponent<Renderer>().material.color = GetColor(topVisiblePartID);
			
			//Разворачивает стрелку в направлении проивоположном своему предыдущему положению
			if ((lastAngle >= 0 && currentAngle < 0)
				|| (lastAngle <= 0 && currentAngle > 0))
			{
				
				// lastAngle changes only here, on a sign change, so a move from 0 to 0 does not
				// re-lay the arc.
				int dvAngle = 1;
				if (currentAngle < 0)
				{
					dvAngle = -1;
				}
				for (int i = 0; i < segmentCount; i++)
				{
					float segmentAngle = 180.0f * ((float)i / (segmentCount - 1));
					SetPosition(segments[i], segmentAngle * dvAngle);
					SetRotation(segments[i], segmentAngle * dvAngle);
				}
				
				lastAngle = currentAngle;
			}
			SetRotation(segments[segmentCount-1], currentAngle);
			
			//Поправка на выступ
			if (currentAngle < 0)
			{
				// The cap is pulled 6 degrees back toward zero, so 90 becomes 84 and -90 becomes
				// -84.
				SetPosition(segments[segmentCount - 1], currentAngle + offset);
			}
			else
			{
				SetPosition(segments[segmentCount - 1], currentAngle - offset);
			}

		}
		
	}
}
