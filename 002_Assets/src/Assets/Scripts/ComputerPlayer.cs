/*
 * Chooses where and how hard the computer throws in a curling-style game, then adjusts the thrown
 * stone's motion. DecideAndGetShootPoint clears the per-throw state and maps the stones and ends
 * played to one Action method. That method picks a shot from board tests and random rolls and
 * calls a Make method. Make methods compute a 2D target, where 2D y is world z, and set
 * shootForce. For some shots they also set the steering fields read by Update and the redirect
 * fields read by OnExitFirstCollisionWithStone. A zero vector throughout means no shot was found.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// Shot kinds stored in shootType. Only DoubleTakeOut1, DoubleTakeOut2, HitAndRoll and Raise change
/// velocities in OnExitFirstCollisionWithStone. SaveToStream writes the value as an int, so
/// reordering members changes how saved data loads.
/// </summary>
public enum ComputerShootType : int 
{ 
	None, 
	//умышленный выстрел в камень соперника и забег на зону дома:
	DoubleTakeOut1, 
	// удар в каменьдома и центральная остановка биты:
	HitAndRoll, 
	//умышленный выстрел в дальний камень соперника камнем находящимся в доме:
	DoubleTakeOut2, 
	//выстрел в камень соперника ( “вынос” ):
	TakeOut, 
	//удар в камень с целью вывода его из дома ( “рэйз” ):
	Raise, 
	//блок дома с флангов ( “гард” ):
	Guard, 
	//уборка камня полностью закрывающего линию биты ( “гард“ может быть размешен с обоих флангов.
	GuardForStone, 
	//постановка камня за укрытием (взятие через ручку):
	BehindGuard, 
	//остановка биты по центру дома в области “рыбки“:
	Draw, 
	//бросок на линию:
	DrawToTiLine 
};

public class ComputerPlayer
{
	/// <summary>
	/// Force range for placement shots: MakeGuard, MakeGuardForStone, MakeBehindGuard, MakeDraw and
	/// MakeDrawToTiLine interpolate between these two values by how far the target lies along
	/// gameRect's height. Hitting shots use maxForce times a factor instead.
	/// </summary>
	private float minForce = 3550.0f;
	private float maxForce = 4150.0f;
	/// <summary>
	/// Set only by MakeBehindGuard and MakeDraw, as 180 times a signed factor, and cleared by
	/// ResetVariables. It is public so other code can read it along with the shot.
	/// </summary>
	public float angForce;

	private GameManagerScript	gms;
	private SceneManagerScript	sms;
	/// <summary>
	/// The stone CheckWay skips besides the start stone; each IsWayOpen overload writes it just
	/// before calling CheckWay.
	/// </summary>
	private GameObject			checkStone;
	/// <summary>
	/// Cached by OnUpdateCurrentStone. Update, OnExitFirstCollisionWithStone and the final aim in
	/// DecideAndGetShootPoint all use these.
	/// </summary>
	private Transform 			csTransform;
	private Rigidbody 			csRigidbody;

	private float					shootForce;
	private ComputerShootType		shootType;
	/// <summary>
	/// While true, Update steers the thrown stone toward the line from firstShootStart to
	/// firstShootEnd. TurnOnShootCorrect sets it, and the first stone collision clears it.
	/// </summary>
	private bool					correctFirstShoot;
	private Vector2					firstShootStart;
	private Vector2					firstShootEnd;
	/// <summary>
	/// vec1 and obj1 describe the redirect applied at the first collision: vec1 is a 2D unit
	/// direction, and obj1 is the stone to be struck.
	/// </summary>
	private Vector2					vec1;
	private Vector2					vec2;
	private GameObject				obj1;
	private GameObject				obj2;
	/// <summary>
	/// Scratch list filled by StonesAdd and read by the Search methods. tmpCount is its only
	/// length, so StonesClear must run before each fill.
	/// </summary>
	private int						tmpCount;
	private int						tmpCapacity;
	private GameObject[]			tmpStones;
	/// <summary>
	/// One-shot override for the next SetShootForce call. ResetVariables leaves it alone,
	/// SetShootForce zeroes it after use, and CheckForTakeOut zeroes it when it finds no shot.
	/// </summary>
	private float					forceFactor;

	/// <summary>
	/// gameManager must expose SManager, which is cached here and used for every board query.
	/// </summary>
	public ComputerPlayer(GameManagerScript gameManager)
	{
		gms = gameManager;
		sms = gms.SManager;
		ResetVariables();

		// Twice the global maximum stone count; StonesAdd drops stones past this without error, so
		// searches see only the first tmpCapacity matches.
		tmpCapacity = Global.maxStoneCount * 2;
		tmpStones = new GameObject[tmpCapacity];
	}

	private void StonesAdd(GameObject obj)
	{
		if(tmpCount < tmpCapacity)
		{
			tmpStones[tmpCount] = obj;
			tmpCount++;
		}
	}

	private void StonesClear()
	{
		tmpCount = 0;
		for(int i=0; i<tmpCapacity; i++)
			tmpStones[i] = null;
	}

	public void SaveToStream(BinaryWriter writer)
	{
		// The field order here must match LoadFromStream exactly. shootForce, angForce and
		// forceFactor are not written.
		writer.Write((int)shootType);
		writer.Write(correctFirstShoot);
		GFunc.WriteVector2(writer, firstShootStart);
		GFunc.WriteVector2(writer, firstShootEnd);
		GFunc.WriteVector2(writer, vec1);
		GFunc.WriteVector2(writer, vec2);
		// 255 marks a missing stone; otherwise the stone's stoneName number is stored, so
		// LoadFromStream can look the object up again through GetStone.
		int s1 = 255, s2 = 255;
		if(obj1)
			s1 = obj1.GetComponent<StoneScript>().stoneName;
		if(obj2)
			s2 = obj2.GetComponent<StoneScript>().stoneName;
		writer.Write(s1);
		writer.Write(s2);
	}
	
	public void LoadFromStream(BinaryReader reader)
	{
		shootType = (ComputerShootType)reader.ReadInt32();
		correctFirstShoot = reader.ReadBoolean();
		firstShootStart = GFunc.ReadVector2(reader);
		firstShootEnd = GFunc.ReadVector2(reader);
		vec1 = GFunc.ReadVector2(reader);
		vec2 = GFunc.ReadVector2(reader);
		obj1 = sms.GetStone(reader.ReadInt32());
		obj2 = sms.GetStone(reader.ReadInt32());
	}
	
	public void ResetVariables()
	{
		// Called at the start of every decision, so one throw's redirect data never carries into
		// the next. forceFactor and the cached stone fields are not touched.
		shootType = ComputerShootType.None;
		correctFirstShoot = false;
		firstShootStart = Vector2.zero;
		firstShootEnd = Vector2.zero;
		angForce = 0.0f;
		shootForce = 0.0f;
		vec1 = Vector2.zero;
		vec2 = Vector2.zero;
		obj1 = null;
		obj2 = null;
	}

	public void OnUpdateCurrentStone()
	{
		// The cache is refreshed only when a current stone exists; otherwise the previous
		// transform and rigidbody stay.
		if(gms.currentStone)
		{
			csTransform = gms.currentStone.transform;
			csRigidbody = gms.currentStone.rigidbody;
		}
	}

	private float LineDotDistance(Vector2 lineStart, Vector2 lineFinish, Vector2 dot)
	{
		// Perpendicular distance from dot to the infinite line through the two points: the 2D
		// cross product of the line vector and dot minus lineStart, divided by the line length.
		// For lineStart (0,0), lineFinish (4,0) and dot (1,3): A=-4, B=0, C=-12, length 4, result
		// 3. The two line points must differ or the divisor is zero.
		float A = lineStart.x - lineFinish.x;
		float B = lineStart.y - lineFinish.y;
		
		float C = A * (dot.y - lineStart.y) - B * (dot.x - lineStart.x);
		
		return Mathf.Abs(C / Mathf.Sqrt(A * A + B * B));
	}

	private Vector2 RotateByAngle(Vector2 v, Vector2 pivot, float angle)
	{
		// Rotates v counterclockwise by angle radians around pivot: shift to the pivot, apply the
		// 2D rotation matrix, shift back. Rotating v (1,0) around (0,0) by pi/2 gives (0,1).
		Vector2 result = v - pivot;
		float x = result.x;
		float cos = Mathf.Cos (angle);
		float sin = Mathf.Sin (angle);
		result.x = x*cos - result.y*sin;
		result.y = x*sin + result.y*cos;
		result += pivot;
		return result;
	}

	private float CrossVectors(Vector2 v1, Vector2 v2)
	{
		// The z part of the 3D cross product: positive when v2 lies counterclockwise of v1,
		// negative when clockwise, zero when the two are parallel.
		return v1.x * v2.y - v1.y * v2.x;
	}

	private Vector2 NegativeVector(Vector2 v)
	{
		return new Vector2 (-v.x, -v.y);
	}

	private Vector2 RotateVector(Vector2 v, float rad)
	{
		// Rotates through polar form; a zero vector stays zero because its magnitude is 0.
		float angle = Mathf.Atan2 (v.y, v.x);
		float magn = v.magnitude;

		angle += rad;

		return new Vector2 (Mathf.Cos (angle) * magn, Mathf.Sin (angle) * magn);
	}

	private Vector2 RandomRotate(Vector2 v, float rand)
	{
		return RotateVector(v, Random.Range(-rand, rand));
	}

	private Vector2 GetVec2(Transform objectTransform)
	{
		// The 2D view of the sheet maps world x to x and world z to y, dropping height; GetVec3
		// reverses this with height 0.
		return new Vector2 (objectTransform.position.x, objectTransform.position.z);
	}

	private Vector2 GetVec2(GameObject obj)
	{
		return new Vector2 (obj.transform.position.x, obj.transform.position.z);
	}

	private Vector2 GetVec2(Vector3 v)
	{
		return new Vector2(v.x, v.z);
	}

	private Vector3 GetVec3(Vector2 v)
	{
		return new Vector3(v.x, 0.0f, v.y);
	}

	private Vector2 GetRandomV2 (Vector2 v, float minRange, float maxRange, bool onlyX)
	{
		// The offset size is drawn from [minRange, maxRange], and its sign from a coin flip: the
		// integer Random.Range(0, 2) yields 0 or 1. With onlyX, the y offset stays 0.
		float x = Random.Range(minRange, maxRange);
		float y = 0.0f;

		if(!onlyX)
			y = Random.Range(minRange, maxRange);
	
		if(Random.Range(0, 2) > 0)
			x *= -1.0f;
		if(Random.Range(0, 2) > 0)
			y *= -1.0f;

		return new Vector2 (v.x + x, v.y + y);
	}

	private Vector2 ApplyError(Vector2 v)
	{
		// A zero vector passes through unchanged, so a failed shot point stays recognisable as
		// zero for the callers.
		if(v != Vector2.zero)
		{
			float minErr = 0.5f;
			float maxErr = 1.0f;
			
			switch(Global.difficultyLevel)
			{
			case DifficultyLevel.Easy:
				minErr = 0.5f;
				maxErr = 1.0f;
				break;
			case DifficultyLevel.Normal:
				minErr = 0.25f;
				maxErr = 0.5f;
				break;
			case DifficultyLevel.Hard:
				minErr = 0.0f;
				maxErr = 0.25f;
				break;
			}
			// Only x is shifted, by a distance in stone radii that shrinks with difficulty.
			// Normal, for example, moves it 0.25 to 0.5 radius left or right. Levels not listed
			// keep the Easy range.
			v = GetRandomV2(v, minErr * sms.stoneRadius, maxErr * sms.stoneRadius, true);
		}
		return v;
	}

	//Проверка попадает ли точка в область на расчитаной между двумя точками (на самом камне)
	private bool IsAreaContainPoint(Vector2 startPoint, Vector2 endPoint, Vector2 point)
	{
		// p1 and p2 lie on the perpendiculars to the segment at startPoint and endPoint, and both
		// cross tests hold only when point lies strictly between those perpendiculars. With start
		// (0,0) and end (0,10), p1 is (-10,0) and p2 is (10,10), so the tests reduce to 0 < y <
		// 10.
		Vector2 p1 = RotateByAngle (endPoint, startPoint, Mathf.Deg2Rad * 90.0f);
		Vector2 p2 = RotateByAngle (startPoint, endPoint, Mathf.Deg2Rad * 90.0f);

		if (CrossVectors (p1 - startPoint, point - startPoint) < 0.0f &&
		    CrossVectors (p2 - endPoint, point - endPoint) < 0.0f) {
			return true;
		}

		return false;
	}

	//Проверка с какой стороны точка относительно другой
	private Vector2 CheckPoint(Vector2 startPoint, Vector2 axisPoint, Vector2 checkPoint)
	{
		// The check point is returned only if it lies on startPoint's side of the line through
		// axisPoint perpendicular to startPoint-to-axisPoint; otherwise zero means no reachable
		// contact. With start (0,0) and axis (0,10), that means y < 10.
		Vector2 result = Vector2.zero;
		Vector2 p1 = RotateByAngle (startPoint, axisPoint, Mathf.Deg2Rad * 90.0f);

		if (CrossVectors (p1 - axisPoint, checkPoint - axisPoint) < 0.0f) {
			result = checkPoint;
		}

		return result;
	}

	//Проверяет не загораживает ли игнорируемый камень объекта
	private bool IsWayOpen(GameObject startStone, GameObject endStone)
	{
		// In this stone-to-stone test, the target stone itself can never count as blocking.
		checkStone = endStone;
		return (CheckWay(startStone, GetVec2(endStone)));
	}

	private bool IsWayOpen(GameObject startStone, Vector2 endPoint)
	{
		checkStone = null;
		return (CheckWay(startStone, endPoint));
	}
	
	private bool CheckWay(GameObject startStone, Vector2 endPoint)
	{
		// A stone blocks when its centre lies within one stone diameter of the line and its
		// projection falls between start and end. That is, it would touch a stone travelling the
		// segment.
		Vector2 startPos = GetVec2(startStone);
		
		for (int i = 0; i < sms.stones.Count; i++) 
		{
			GameObject obj = sms.stones[i];
			Vector2 currentPos = GetVec2(obj);
			
			if(obj == startStone || obj == checkStone)
				continue;
			
			if (LineDotDistance (startPos, endPoint, currentPos) > sms.stoneRadius * 2.0f)
				continue;
			
			if(IsAreaContainPoint(startPos, endPoint, currentPos))
			{
				return false;
			}
			
			
		}

		return true;
	}

	private GameObject GetEnemyBetween(Player player, GameObject startStone, GameObject endStone, bool near)
	{
		// Searches the corridor between the two stones for stones whose playerName differs from
		// the given player's name. With near, it keeps the one closest to startStone by 3D
		// distance; otherwise it returns the first in list order. Returns null when there is none.
		Vector2 startPos = GetVec2(startStone);
		Vector2 endPos = GetVec2(endStone);
		
		float temp = float.PositiveInfinity;
		
		GameObject resultObj = null;
		
		for (int i = 0; i < sms.stones.Count; i++) 
		{
			GameObject currentObj = sms.stones[i];
			StoneScript script = currentObj.GetComponent<StoneScript>();
			Vector2 curPos = GetVec2(currentObj);
			
			if(currentObj == startStone || currentObj == endStone)
				continue;
			
			if (LineDotDistance (startPos, endPos, curPos) > sms.stoneRadius * 2.0f)
				continue;
		
			if (IsAreaContainPoint (startPos, endPos, curPos) && script.playerName != player.name) 
			{
				if(near)
				{
					float dist = Vector3.Distance(currentObj.transform.position, startStone.transform.position);
					if(dist < temp)
					{
						temp = dist;
						resultObj = currentObj;
					}
				}
				else
				{
					return currentObj;
				}
			}
		}
		
		return resultObj;
	}

	private GameObject StoneHaveGuard(Player player, Player opponent, GameObject startStone, GameObject endStone)
	{
		// enemy is the nearest corridor stone not owned by opponent, and myStone the nearest not
		// owned by player. The result is enemy when myStone is absent or lies at a greater world z
		// than enemy; otherwise it is null.
		GameObject result = null;
		GameObject enemy = GetEnemyBetween (opponent, startStone, endStone, true);
		GameObject myStone = GetEnemyBetween (player, startStone, endStone, true);
		
		if (enemy) {
			if(myStone)
			{
				if(myStone.transform.position.z > enemy.transform.position.z)
					result = enemy;
			}
			else
			{
				result = enemy;
			}
		}
		
		return result;
	}

	private Vector2 GetCollisionPointForStone(GameObject pushStone, GameObject targetStone, Vector2 targetBounce)
	{
		Vector2 startStone = GetVec2 (pushStone);
		Vector2 endStone = GetVec2 (targetStone);

		// Contact centre for the pushing stone: one diameter behind the target, opposite the
		// wanted bounce direction. A target at (0,10) with bounce (0,1) gives (0, 10 -
		// 2*stoneRadius). CheckPoint turns it into zero if it lies beyond the target.
		Vector2 targetPoint = NegativeVector(targetBounce.normalized) * (sms.stoneRadius * 2.0f) + endStone;
		
		return CheckPoint(startStone, endStone, targetPoint);
	}

	private Vector2 GetCollisionPointForStone2(GameObject pushStone, GameObject targetStone, Vector2 pushPoint)
	{
		Vector2 res = Vector2.zero;
		Vector2 pushStonePos = GetVec2 (pushStone);
		Vector2 targetStonePos = GetVec2 (targetStone);

		// The side of the push-to-target line on which pushPoint lies decides the sign of the
		// deflection angle.
		bool leftside = (CrossVectors (targetStonePos - pushStonePos, pushPoint - pushStonePos) < 0.0f);

		float dist = Vector2.Distance(pushPoint, targetStonePos);
		float sum = sms.stoneRadius * 2.0f;

		// There is no solution when pushPoint is within one diameter of the target or the target
		// has a greater y than pushPoint; zero is returned.
		if (dist <= sum || targetStonePos.y > pushPoint.y)
			return res;
			
		// This equals acos(2R/dist), where R is the stone radius. At a contact centre that far
		// around the target, the line to pushPoint is perpendicular to the line of centres, since
		// dist*cos(ang) = 2R. For dist = 4R, asin(0.5) = pi/6 and ang = pi/3.
		float ang = Mathf.PI - Mathf.Asin(sum / dist) - (0.5f * Mathf.PI);

		if (leftside) {
			ang *= -1;	
		}
		
		// The contact centre sits 1.95 radii from the target, slightly inside touching distance.
		Vector2 targetPoint = RotateVector(pushPoint - targetStonePos, ang).normalized * (sms.stoneRadius * 1.95f) + targetStonePos;

		return CheckPoint(pushStonePos, targetStonePos, targetPoint);
	}

	//вкл. возможность камню освободиться при попадании в другой камень
	private void TurnOnShootCorrect(GameObject shootStone, Vector2 shootEnd)
	{
		// Registers this object on the thrown stone's StoneScript and stores the aim line from the
		// stone's current position to shootEnd. Update then steers along that line until the first
		// collision.
		shootStone.GetComponent<StoneScript>().computerNotified = this;
		correctFirstShoot = true;
		firstShootStart = GetVec2(shootStone);
		firstShootEnd = shootEnd;
	}

	private Vector3 MakeDoubleTakeOut1(GameObject shootStone, GameObject stone1, GameObject stone2)
	{
		shootType = ComputerShootType.DoubleTakeOut1;
		// Works backward: tempPoint is where stone1 must meet stone2 to drive it along
		// stone1-to-stone2. shootPoint is where the thrown stone must meet stone1 to send stone1
		// toward tempPoint.
		Vector2 tempPoint = GetCollisionPointForStone(stone1, stone2, (GetVec2(stone2) - GetVec2(stone1)));
		Vector2 shootPoint = GetCollisionPointForStone(shootStone, stone1, tempPoint - GetVec2(stone1));

		shootPoint = ApplyError(shootPoint);

		TurnOnShootCorrect(shootStone, shootPoint);

		// At the first collision, obj1 is given vec1 as its direction at unchanged speed.
		vec1 = (GetVec2(stone2) - GetVec2(stone1)).normalized;
		obj1 = stone1;
		SetShootForce(maxForce, 1.1f);
		
		return GetVec3(shootPoint);
	}

	private Vector3 MakeHitAndRoll(GameObject shootStone, GameObject stone1, Vector2 shootPoint)
	{
		shootType = ComputerShootType.HitAndRoll;

		// A zero contact point survives ApplyError, so the method then returns Vector3.zero, which
		// the callers test for.
		Vector2 point = GetCollisionPointForStone2 (shootStone, stone1, shootPoint);
		point = ApplyError (point);
		TurnOnShootCorrect (shootStone, point);

		// The direction the thrown stone should take after striking stone1: from the contact
		// centre toward the roll target.
		vec1 = (shootPoint - point).normalized;
		obj1 = stone1;
		SetShootForce(maxForce, 1.1f);

		return GetVec3(point);
	}

	private Vector3 MakeDoubleTakeOut2(GameObject shootStone, GameObject stone1, GameObject stone2)
	{
		// Uses the same geometry as HitAndRoll with stone2 as the roll target. The direct
		// assignment replaces the force set inside MakeHitAndRoll, which has already used up any
		// pending forceFactor.
		Vector3 result = MakeHitAndRoll(shootStone, stone1, GetVec2(stone2));
		shootType = ComputerShootType.DoubleTakeOut2;
		shootForce = maxForce * 1.2f;
		return result;
	}

	private void SetShootForce(float forceValue, float factor)
	{
		// A pending forceFactor wins over the caller's factor once. With forceFactor 1.3 and
		// maxForce 4150 the force is 5395, and the next call goes back to its own factor.
		if(forceFactor != 0)
		{
			shootForce = forceValue * forceFactor;
			forceFactor = 0;
		}
		else
		{
			shootForce = forceValue * factor;
		}
	}

	private Vector3 MakeCheckForTakeOut (Player player, GameObject shootStone)
	{
		// The house test used throughout: a stone counts when its centre lies within houseRadius +
		// stoneRadius of houseCenter, i.e. it at least touches the house.
		float dist = sms.houseRadius + sms.stoneRadius;
		
		Vector3 result = Vector3.zero;

		GameObject stone1 = null;
		GameObject stone2 = null;

		for (int i = 0; i < sms.stones.Count; i++) 
		{
			GameObject stone = sms.stones[i];
			float d =  Vector3.Distance(stone.transform.position, sms.houseCenter);
			if (d < dist && stone.GetComponent<StoneScript>().playerName == player.name)
			{
				// Takes the first two matching stones in list order; the break ends the scan once
				// stone2 is set.
				if(!stone1)
					stone1 = stone;
				else
				{
					if(!stone2)
						stone2 = stone;
					break;
				}
			}
		}

		if (stone1 && stone2) {
			result = CheckForTakeOut(shootStone, stone1, stone2);
			// CheckForTakeOut's inner SetShootForce has already consumed forceFactor, so this call
			// sets maxForce * 1.2, replacing that value. It runs only when two stones were found.
			SetShootForce(maxForce, 1.2f);
		}

		return result;
	}

	
	private Vector3 MakeTakeOut(GameObject shootStone, GameObject stone1, Vector2 targetBounce)
	{
		shootType = ComputerShootType.TakeOut;
		
		// On Easy, half the throws miss by a whole diameter to a random side and the other half
		// get ApplyError. Normal and Hard aim at the exact contact point.
		Vector2 tacPoint = GetCollisionPointForStone (shootStone, stone1, targetBounce);

		if (Global.difficultyLevel == DifficultyLevel.Easy) {
			if(Random.Range(0, 2) == 0)
			{
				float d = 1.0f;

				if(Random.Range(0, 2) == 0)
					d = -1.0f;

				tacPoint.x += sms.stoneRadius * 2.0f * d;
			}
			else
			{
				tacPoint = ApplyError(tacPoint);
			}
		}

		TurnOnShootCorrect (shootStone, tacPoint);

		SetShootForce(maxForce, 1.2f);
		
		return GetVec3(tacPoint);
	}

	private Vector3 MakeRaise(GameObject shootStone, GameObject stone1, Vector2 targetBounce)
	{
		Vector3 result = MakeTakeOut (shootStone, stone1, targetBounce);
		shootType = ComputerShootType.Raise;
		// After the first collision, the struck stone is turned to the bounce direction at its
		// current speed.
		vec1 = targetBounce.normalized;
		obj1 = stone1;
		return result;
	}

	private Vector3 MakeGuard(GameObject shootStone, DrawShootType drawType, bool toAge)
	{
		shootType = ComputerShootType.Guard;

		float temp = 0;

		switch(drawType)
		{
		case DrawShootType.Direct:
			temp = 0.0f;
			break;
		case DrawShootType.Left:
			temp = Random.Range(-0.8f, -0.3f);
			break;
		case DrawShootType.Right:
			temp = Random.Range( 0.3f,  0.8f);
			break;
		}

		// The guard target starts 2 units past gameRect's y edge on the house centre x, then gets
		// a random extra 0 to 2 in y.
		Vector2 pos = new Vector2 (sms.houseCenter.x, sms.gameRect.y + 2.0f);
		
		// With toAge, the sideways shift is 1.5 * temp, which is 0.45 to 1.2 units; otherwise it
		// is a quarter of the field width times temp. Direct stays centred either way.
		if (toAge)
			pos.x += temp + temp * 0.5f;
		else
			pos.x += sms.fieldWidth/4.0f * temp;
		
		pos.y += Random.Range(0.0f, 2.0f);
		
		// Force grows linearly with the target's fraction of the rect height. A target 3 units in
		// on a 30-unit rect gives 0.1, and 3550 + 600 * 0.1 = 3610.
		float multiplier = (pos.y - sms.gameRect.y) / sms.gameRect.height;
		shootForce = minForce + (maxForce - minForce) * multiplier;

		return GetVec3(pos);
	}
	
	private Vector3 MakeGuardForStone(GameObject shootStone, GameObject openStone)
	{
		shootType = ComputerShootType.GuardForStone;

		Vector2 shoot = GetVec2 (shootStone);
		Vector2 open = GetVec2 (openStone);
		
		Vector2 point = new Vector2();
		// The guard point lies on the line from the thrown stone to openStone, at a y 2 to 3 units
		// past gameRect's edge. Its x comes from GFunc.LerpFloat of the two x values, using that
		// y's fraction of the way. openStone must not share the thrown stone's y.
		point.y = Random.Range (sms.gameRect.y + 2.0f, sms.gameRect.y + 3.0f);
		point.x = GFunc.LerpFloat(shoot.x, open.x, (point.y - shoot.y) / (open.y - shoot.y));

		float value = sms.stoneRadius * 2.0f;

		// Scatter in both axes narrows with difficulty: plus or minus 2 radii on Easy, 1.5 on
		// Normal and 0.5 on Hard.
		switch(Global.difficultyLevel) {
			case DifficultyLevel.Easy: value = sms.stoneRadius * 2.0f; break;
			case DifficultyLevel.Normal: value = sms.stoneRadius * 1.5f; break;
			case DifficultyLevel.Hard: value = sms.stoneRadius * 0.5f; break;
		}

		point.x += Random.Range(-value, value);
		point.y += Random.Range(-value, value);

		float multiplier = (point.y - sms.gameRect.y) / sms.gameRect.height;

		TurnOnShootCorrect(shootStone, point);
		
		shootForce = minForce + (maxForce - minForce) * multiplier;

		return GetVec3(point);
	}

	private Vector3 MakeBehindGuard(GameObject shootStone, GameObject guard, DrawShootType drawType)
	{
		// shootType is left unchanged, so this shot gets no collision redirect. The target lies at
		// houseLine, at the guard's x.
		Vector2 point = new Vector2 (GetVec2(guard).x, sms.houseLine);
		// factor is 1 for a guard on the house centre x and falls to 0 at half the rect width
		// away. Left flips its sign; Right and Direct keep it.
		float factor = 1.0f - Mathf.Abs((sms.houseCenter.x - point.x) / (sms.gameRect.width/2.0f));

		switch(drawType)
		{
		case DrawShootType.Left :
			factor *= -1.0f;
			break;
		case DrawShootType.Right :
			factor *= 1.0f;
			break;
		}

		float value = sms.houseRadius * 0.5f;

		switch(Global.difficultyLevel) {
		case DifficultyLevel.Easy: value = sms.houseRadius * 0.5f; break;
		case DifficultyLevel.Normal: value = sms.houseRadius * 0.25f; break;
		case DifficultyLevel.Hard: value = sms.houseRadius * 0.0f; break;
		}

		point.x += Random.Range(-value, value);
		point.y += Random.Range(-value, value);

		// Shifts the aim by up to 2.2 units against the factor's sign and sets angForce to 180 *
		// factor. A centred guard with Left gives x + 2.2 and angForce -180.
		point.x -= factor*2.2f;

		angForce = 180.0f * factor;

		float multiplier = (point.y - sms.gameRect.y) / sms.gameRect.height;
		shootForce = minForce + (maxForce - minForce) * multiplier;
		
		return GetVec3(point);
	}

	private Vector3 MakeDraw(GameObject shootStone, DrawShootType drawType)
	{
		shootType = ComputerShootType.Draw;
		
		float temp = 0.0f;
		
		switch(drawType)
		{
		case DrawShootType.Direct:
			temp = 0.0f;
			break;
		case DrawShootType.Left:
			// Left aims almost a full house radius toward positive x, and Right toward negative x.
			// angForce becomes about -162 for Left, +162 for Right and 0 for Direct.
			temp = Random.Range( 0.99f,  1.00f);
			break;
		case DrawShootType.Right:
			temp = Random.Range(-1.00f, -0.99f);
			break;
		}

		// Depth scatter around the house centre is plus or minus 1, 0.7 or 0.25 house radius for
		// Easy, Normal and Hard.
		float value = sms.houseRadius;

		switch(Global.difficultyLevel) {
		case DifficultyLevel.Easy: value = sms.houseRadius; break;
		case DifficultyLevel.Normal: value = sms.houseRadius * 0.7f; break;
		case DifficultyLevel.Hard: value = sms.houseRadius * 0.25f; break;
		}
		
		Vector2 pos = GetVec2(sms.houseCenter);
		
		pos.x += sms.houseRadius * temp;
		pos.y += Random.Range(-value, value);
		
		angForce = 180.0f * (-temp * 0.9f);
		
		float multiplier = (pos.y - sms.gameRect.y) / sms.gameRect.height;
		shootForce = minForce + (maxForce - minForce) * multiplier;

		return GetVec3(pos);
	}

	private Vector3 MakeDrawToTiLine(GameObject shootStone, DrawShootType drawType)
	{
		// Records the shot as Draw. The target lies 0.8 to 0.9 house radius to the side (0.6 to
		// 0.9 on Easy): positive x for Right, negative x for Left or Direct. In y it stays within
		// one stone radius of the centre.
		shootType = ComputerShootType.Draw;

		Vector2 pos = GetVec2(sms.houseCenter);
		float y_factor = sms.houseRadius * 0.8f;

		if(Global.difficultyLevel == DifficultyLevel.Easy)
		{
			y_factor = sms.houseRadius * 0.6f;
		}

		if (drawType == DrawShootType.Right) 
		{
			pos.x += Random.Range(y_factor, sms.houseRadius * 0.9f);
		}
		else
		{
			pos.x += Random.Range(-sms.houseRadius * 0.9f, -y_factor);
		}

		pos.y += Random.Range(-sms.stoneRadius, sms.stoneRadius);
		
		// The 1.07 factor raises the force: a target halfway up the rect gives 0.535, and 3550 +
		// 600 * 0.535 = 3871.
		float multiplier = (pos.y - sms.gameRect.y) / sms.gameRect.height * 1.07f;
		
		shootForce = minForce + (maxForce - minForce) * multiplier;

		return GetVec3(pos);
	}

	private Vector3 MakeBlankingEnd(Player opponent, GameObject shootStone)
	{
		// Takes out the opponent's stone when it is the stone nearest the house centre and is
		// reachable, with the aim turned randomly 0.025 to 0.05 radians either way. Otherwise a
		// centred guard is thrown.
		GameObject stone1 = GetNearestStone(opponent, true);
		
		if (stone1 && IsWayOpen(shootStone, stone1)) {

			float temp = Random.Range(0.025f, 0.05f);

			if(Random.Range(0, 2) > 0)
				temp *= -1.0f;

			Vector2 direction = GetVec2(stone1) - GetVec2(shootStone);

			return MakeTakeOut (shootStone, stone1, RotateVector(direction, temp));
		}
		return MakeGuard(shootStone, DrawShootType.Direct, false);
	}

	public float GetAngle(Vector3 v1, Vector2 v2)
	{
		// Unsigned angle in degrees, from 0 to 180, between v1's x-z part and v2.
		return Vector2.Angle (GetVec2(v1), v2);
	}

	public void OnExitFirstCollisionWithStone(GameObject stone)
	{
		// Steering stops at the first collision whatever the shot type. The cases below rewrite
		// velocity directions while keeping or reducing speed.
		correctFirstShoot = false;

		switch(shootType)
		{
		case ComputerShootType.DoubleTakeOut1 :
			obj1.rigidbody.velocity = GetVec3(vec1) * (obj1.rigidbody.velocity.magnitude);
			break;
		case ComputerShootType.DoubleTakeOut2 :
			// The thrown stone keeps a share of its speed that falls as the turn grows. A 30
			// degree gap between its velocity and vec1 leaves 1 - 30/90 = 2/3 of the speed.
			csRigidbody.velocity = GetVec3(vec1) * (csRigidbody.velocity.magnitude) * (1.0f - GetAngle(csRigidbody.velocity, vec1) / 90.0f);
			break;
		case ComputerShootType.HitAndRoll :
			// Only a collision with the planned target redirects a hit-and-roll.
			if(obj1 == stone)
				csRigidbody.velocity = GetVec3(vec1) * (csRigidbody.velocity.magnitude) * (1.0f - GetAngle(csRigidbody.velocity, vec1) / 90.0f);
			break;
		case ComputerShootType.Raise :
			obj1.rigidbody.velocity = GetVec3(vec1) * obj1.rigidbody.velocity.magnitude;
			break;
		}
	}

	public void Update()
	{
		// Runs only for shots that called TurnOnShootCorrect, between the push and the point the
		// game manager marks as went.
		if (correctFirstShoot && gms.currentPlayerPushedStone && !gms.currentPlayerWent) {
			// vec is a unit normal of the aim line. The cross test flips it when the stone lies
			// left of the line, so in 2D it points back toward the line. A stone at (1,0) on aim
			// (0,1) gives cross -1 and vec (-1,0). The current speed scales its length.
			Vector2 vec = RotateVector(firstShootEnd - firstShootStart, Mathf.PI * 0.5f).normalized;

			if(CrossVectors(firstShootEnd - firstShootStart, GetVec2(csTransform) - firstShootStart) > 0.0f)
			{
				vec = NegativeVector(vec);
			}

			csRigidbody.AddForce(vec * csRigidbody.velocity.magnitude);
		}
	}

	private bool PlayerHaveStone(Player player, bool inHouse, GameObject without)
	{
		float dist = float.PositiveInfinity;

		// Only the search radius is chosen here: the house plus one stone radius, or unlimited.
		if (inHouse) {
			dist = sms.houseRadius + sms.stoneRadius;
		}
		return sms.PlayerHaveStoneInRadius(player, dist, without);
	}

	private bool PlayerHaveStoneInFour(Player player, GameObject without)
	{
		return sms.PlayerHaveStoneInRadius(player, sms.fourFootRadius + sms.stoneRadius, without);
	}

	private int GetStoneCount (Player player)
	{
		// Counts the player's stones that touch the house.
		float dist = sms.houseRadius + sms.stoneRadius;

		int count = 0;

		for (int i = 0; i < sms.stones.Count; i++) 
		{
			GameObject stone = sms.stones[i];
			float d =  Vector3.Distance(stone.transform.position, sms.houseCenter);
			if (d < dist && stone.GetComponent<StoneScript>().playerName == player.name)
				count++;
		}

		return count;
	}

	//Возвращает камень находящийся за домом
	private GameObject GetGuard(Player player, GameObject without)
	{
		// Returns the first of the player's stones, in list order, that fails the house test,
		// skipping without; returns null when there is none.
		float housedist = sms.houseRadius + sms.stoneRadius;

		for (int i = 0; i < sms.stones.Count; i++) 
		{
			GameObject testObj = sms.stones[i];
			
			if(testObj == without)
				continue;
			
			float dist = Vector3.Distance(testObj.transform.position, sms.houseCenter);
			if(dist > housedist && testObj.GetComponent<StoneScript>().playerName == player.name )
				return testObj;
		}
		
		return null;
	}
	
	private int GetNearestStoneCount (Player player, Player opponent)
	{
		// The first pass shrinks dist to the opponent's closest stone, capped at the house test;
		// the second counts the player's stones strictly closer. An opponent stone at 1.0 and
		// player stones at 0.4, 0.8 and 1.5 give 2. With no opponent stone in the house, every
		// player stone touching it counts.
		float dist = sms.houseRadius + sms.stoneRadius;
		
		GameObject testObj;
		StoneScript script;
		float d;

		int count = 0;

		for (int i = 0; i < sms.stones.Count; i++) 
		{
			testObj = sms.stones[i];
			script = testObj.GetComponent<StoneScript>();
			d = Vector3.Distance(testObj.transform.position, sms.houseCenter);
			
			if(script.playerName == opponent.name)
				if(d < dist)
					dist = d;
		}
		
		for (int i = 0; i < sms.stones.Count; i++) 
		{
			testObj = sms.stones[i];
			script = testObj.GetComponent<StoneScript>();
			d = Vector3.Distance(testObj.transform.position, sms.houseCenter);
			
			if(script.playerName == player.name)
				if(d < dist)
					count++;
		}

		return count;
	}

	private GameObject GetNearestStone (Player player, bool inHouse)
	{
		// Tracks the stone closest to the centre among all players, and returns it only if it
		// belongs to player, otherwise null. So for two players, at most one of them gets a
		// non-null result.
		float dist;
		if (inHouse) {
			dist = sms.houseRadius + sms.stoneRadius;
		} else {
			dist = float.PositiveInfinity;
		}

		GameObject result = null;
		
		for (int i = 0; i < sms.stones.Count; i++) 
		{
			GameObject stone = sms.stones[i];
			StoneScript script = stone.GetComponent<StoneScript>();
			float d =  Vector3.Distance(stone.transform.position, sms.houseCenter);
			if (d < dist) {
				dist = d;
				if(script.playerName == player.name)
				{
					result = stone;
				}
				else
				{
					result = null;
				}
			}
		}
		
		return result;
	}

	private GameObject SearchForHitAndRoll(Player player, GameObject shootStone, bool inHouse)
	{
		// Works in two passes. The first gathers the player's stones within the radius that the
		// thrown stone can reach unblocked. The second returns the first of these with a non-zero
		// hit-and-roll contact point toward the house centre.
		StonesClear();

		float dist;
		if (inHouse) {
			dist = sms.houseRadius + sms.stoneRadius;
		} else {
			dist = float.PositiveInfinity;
		}

		for (int i = 0; i < sms.stones.Count; i++) {
			GameObject stone = sms.stones [i];
				
			float d =  Vector3.Distance(stone.transform.position, sms.houseCenter);
				
			if (d < dist && IsWayOpen(shootStone, stone) && (stone.GetComponent<StoneScript>().playerName == player.name)) 
			{
				StonesAdd(stone);
			}
		}

		Vector2 shootPoint;
		
		for (int i = 0; i < tmpCount; i++) {
			shootPoint = GetCollisionPointForStone2 (shootStone, tmpStones[i], GetVec2(sms.houseCenter));
			
			if (shootPoint != Vector2.zero)
				return tmpStones[i];
		}
		
		return null;
	}

	private GameObject SearchForRaise(Player player, GameObject shootStone)
	{
		// Every one of the player's stones is a candidate. A stone is chosen only if a raise
		// contact toward the house centre exists and both legs, thrower to stone and stone to
		// centre, are open.
		StonesClear();
		
		for (int i = 0; i < sms.stones.Count; i++) {
			GameObject stone = sms.stones [i];
			
			if (stone.GetComponent<StoneScript>().playerName == player.name) 
			{
				StonesAdd(stone);
			}
		}
		
		Vector2 shootPoint;
		
		for (int i = 0; i < tmpCount; i++) {
			shootPoint = GetCollisionPointForStone (shootStone, tmpStones[i], GetVec2(sms.houseCenter));
			
			if (shootPoint != Vector2.zero && IsWayOpen(shootStone, tmpStones[i]) && IsWayOpen(tmpStones[i], GetVec2(sms.houseCenter)))
				return tmpStones[i];
		}
		
		return null;
	}

	private Vector3 CheckForTakeOut (GameObject shootStone, GameObject stone1, GameObject stone2)
	{
		Vector2 pos1 = GetVec2 (stone1);
		Vector2 pos2 = GetVec2 (stone2);

		GameObject nStone, fStone;

		// nStone is the stone with the smaller y and fStone the other. The aim at fStone is
		// jittered by up to a stone radius in each axis.
		if (pos1.y < pos2.y) {
			nStone = stone1;
			fStone = stone2;
		} else {
			nStone = stone2;
			fStone = stone1;
		}

		pos1 = GetVec2 (fStone);
		pos1 += new Vector2 (Random.Range (-sms.stoneRadius, sms.stoneRadius),
		                    Random.Range (-sms.stoneRadius, sms.stoneRadius));

		// Pending force boost for the shot built below; it is cleared again if no shot is found.
		forceFactor = 1.3f;

		Vector2 shootPoint = GetCollisionPointForStone (shootStone, nStone, pos1 - GetVec2(nStone));

		// A direct take-out of nStone toward the jittered fStone point comes first. If that path
		// is blocked, a hit-and-roll off nStone is tried instead, accepted when the thrower can
		// reach the contact point.
		if (IsWayOpen (shootStone, nStone)) {
			return MakeTakeOut (shootStone, nStone, pos1 - GetVec2(nStone));
		}

		shootPoint = GetCollisionPointForStone2 (shootStone, nStone, pos1);

		if (IsWayOpen (shootStone, shootPoint)) {
			return MakeDoubleTakeOut2 (shootStone, nStone, fStone);
		}
		forceFactor = 0;
		return Vector3.zero;
	}

	private GameObject GetOpenStone(Player player, GameObject shootStone, bool inHouse)
	{
		for (int i = 0; i < sms.stones.Count; i++) 
		{
			GameObject stone = sms.stones[i];
			StoneScript script = stone.GetComponent<StoneScript>();
			
			if(script.playerName == player.name)
			{
				// With inHouse, stones failing the house test are skipped; the first reachable
				// stone in list order wins.
				if(inHouse && Vector2.Distance(GetVec2(stone), GetVec2(sms.houseCenter)) > sms.houseRadius + sms.stoneRadius)
					continue;
				
				if(IsWayOpen(shootStone, stone))
				{
					return stone;
				}
			}
		}
		return null;
	}

	private DrawShootType GetFreeSide(GameObject shootStone, GameObject targetStone, bool forTurn)
	{
		int leftCount = 0;
		int rightCount = 0;
		
		Vector2 targetStonePos = GetVec2(targetStone);
		Vector2 shootStonePos = GetVec2 (shootStone);

		// Counts the other stones on each side of the thrower-to-target line by cross sign:
		// positive counts as left, negative as right. Stones exactly on the line count for neither
		// side.
		Vector2 v1 = targetStonePos - shootStonePos;
		
		for (int i = 0; i < sms.stones.Count; i++) 
		{
			GameObject stone = sms.stones [i];
			
			if (stone == shootStone || stone == targetStone)
				continue;
			
			Vector2 stonePos = GetVec2 (stone);
			Vector2 v3 = stonePos - shootStonePos;
			
			float angle = CrossVectors (v1, v3);
			
			if (angle < 0.0f)
				rightCount++;
			
			if (angle > 0.0f)
				leftCount++;
		}
		
		// With forTurn, the side with more stones is returned; without it, the side with fewer.
		// Ties, including no stones at all, give Right for forTurn and Left otherwise.
		if (leftCount > rightCount) {
			if (forTurn)
				return DrawShootType.Left;
			else
				return DrawShootType.Right;
		} else {
			if (forTurn)
				return DrawShootType.Right;
			else
				return DrawShootType.Left;
		}	
	}

	private DrawShootType GetFreeSide(GameObject without, bool forTurn)
	{
		int leftCount = 0;
		int rightCount = 0;
		
		// Makes the same choice by world x against half the field width; stones exactly at the
		// middle are not counted.
		float averageX = sms.fieldWidth / 2.0f;
		
		for (int i = 0; i < sms.stones.Count; i++) 
		{
			if(sms.stones[i] == without)
				continue;
			
			float xPos = sms.stones[i].transform.position.x;
			
			if(xPos > averageX)
				rightCount++;
			
			if(xPos < averageX)
				leftCount++;
		}	
		
		if (leftCount > rightCount) {
			if (forTurn)
				return DrawShootType.Left;
			else
				return DrawShootType.Right;
		} else {
			if (forTurn)
				return DrawShootType.Right;
			else
				return DrawShootType.Left;
		}	
	}

	public Vector3 Action11(bool forFirst, Player opponent, int endAction, int param1)
	{
		// Handles the player's first stone. param1 is a percentage threshold checked against
		// Random.Range(0, 100), which yields 0 to 99.
		if (forFirst) {
		
			// In the last two ends, a draw is tried only when more than 3 stones count and the
			// roll beats param1; otherwise a centre guard is thrown.
			if(endAction == 4 || endAction == 5)
			{
				if(GetNearestStoneCount(gms.currentPlayer, opponent) > 3 && Random.Range(0, 100) > param1)
					return MakeDraw(gms.currentStone, GetFreeSide(gms.currentStone, true));
				else
					return MakeGuard(gms.currentStone, DrawShootType.Direct, true);
			}


			// With param1 50, rolls of 50 to 99 (half) give a guard and rolls of 0 to 49 a
			// straight draw.
			if (Random.Range(0, 100) >= param1)
				return MakeGuard(gms.currentStone, DrawShootType.Direct, true);
			
			return MakeDraw(gms.currentStone, DrawShootType.Direct);
			
		} else {
			// Second thrower: takes out a reachable opponent house stone when the roll beats
			// param1, otherwise throws a guard to the side with fewer stones.
			if (PlayerHaveStone(opponent, true, null)) 
			{
				if (Random.Range(0, 100) > param1) 
				{
					GameObject targetStone = GetOpenStone(opponent, gms.currentStone, true);
						
					if (targetStone)
						return MakeTakeOut (gms.currentStone, targetStone, GetVec2(targetStone) - GetVec2(gms.currentStone));
				} 
					
				return MakeGuard(gms.currentStone, GetFreeSide(gms.currentStone, false), true);

			}
			else 
			{	
				// Rolls of 51 to 99, 49 of 100, give the guard; the rest give MakeDrawToTiLine.
				if(Random.Range(0, 100) > 50)
					 return MakeGuard(gms.currentStone, GetFreeSide(gms.currentStone, false), true);
				else
					return MakeDrawToTiLine(gms.currentStone, GetFreeSide(gms.currentStone, false));
			}
		}
	}

	public Vector3 Action21(bool forFirst, Player opponent, int endAction, int param1)
	{
		if (forFirst) {
			// In early ends, with no own stone in play and an opponent stone in the four-foot
			// radius, that stone is taken out. Otherwise the order is a stone behind an own guard,
			// then a guard for a reachable own house stone. Anything not chosen falls through to
			// zero.
			if (endAction == 1 || endAction == 2) {
				
				//Если игрок не имеет камней на поле но у соперника есть камни в четырех футах линии дома
				if(!PlayerHaveStone(gms.currentPlayer, false, gms.currentStone)
				   && PlayerHaveStoneInFour(opponent, gms.currentStone))
				{
					GameObject targetStone = GetOpenStone(opponent, gms.currentStone, true);
					
					if (targetStone)
						return MakeTakeOut (gms.currentStone, targetStone, GetVec2(targetStone) - GetVec2(gms.currentStone));
				}
				else
				{
					GameObject guard = GetGuard(gms.currentPlayer, gms.currentStone);
					
					if(guard)
					{
						return MakeBehindGuard(gms.currentStone, guard, GetFreeSide(gms.currentStone, guard, true));
					}
					
					if (PlayerHaveStone(gms.currentPlayer, true, null)) 
					{

						GameObject targetStone = GetOpenStone(gms.currentPlayer, gms.currentStone, true);

						if(targetStone)
						{
							return MakeGuardForStone(gms.currentStone, targetStone);
						}
					}
				}
			}

			if(endAction == 3)
			{
				GameObject guard = GetGuard(gms.currentPlayer, gms.currentStone);

				if(guard)
				{
					return MakeBehindGuard(gms.currentStone, guard, GetFreeSide(gms.currentStone, guard, true));
				}
			}

			if(endAction == 4 || endAction == 5)
			{
				// On Hard only, plays a hit-and-roll off a reachable opponent house stone toward
				// the centre. The search has already ensured the contact point is non-zero.
				if(Global.difficultyLevel == DifficultyLevel.Hard)
				{
					GameObject targetStone = SearchForHitAndRoll(opponent, gms.currentStone, true);
					
					if(targetStone)
					{
						return MakeHitAndRoll (gms.currentStone, targetStone, GetVec2(sms.houseCenter));
					}
				}
			}
		
		}
		else 
		{
			// Second thrower with no own stone in play: if an opponent house stone is reachable,
			// param1 decides between take-out and guard. Otherwise 49% of rolls draw and the rest
			// guard.
			if (!PlayerHaveStone(gms.currentPlayer, false, gms.currentStone)) 
			{
				GameObject targetStone = GetOpenStone(opponent, gms.currentStone, true);
					
				if (targetStone) 
				{
					if(Random.Range(0, 100) > param1)
						return MakeTakeOut (gms.currentStone, targetStone, GetVec2(targetStone) - GetVec2(gms.currentStone));
					else
						return MakeGuard(gms.currentStone, GetFreeSide(gms.currentStone, false), true);
				}
				
				if(Random.Range(0, 100) > 50)
					return MakeDraw(gms.currentStone, GetFreeSide(gms.currentStone, true));
				else
					return MakeGuard(gms.currentStone, GetFreeSide(gms.currentStone, false), true);
			}

			// With an own stone in the house, the first reachable one is guarded; if none is
			// reachable, a plain side guard is thrown.
			if (PlayerHaveStone(gms.currentPlayer, true, null)) 
			{
				GameObject targetStone = GetOpenStone(gms.currentPlayer, gms.currentStone, true);

				if(targetStone)
				{
					return MakeGuardForStone(gms.currentStone, targetStone);
				}
				else
				{
					return MakeGuard(gms.currentStone, GetFreeSide(gms.currentStone, false), false);
				}
			}

			GameObject guard = GetGuard(gms.currentPlayer, gms.currentStone);
						
			if(guard) 
			{
				return MakeBehindGuard(gms.currentStone, guard, GetFreeSide(gms.currentStone, guard, true));
			}

		}
		
		return Vector3.zero;
	}
	
	public Vector3 Action31(Player opponent, int param1, int param2, int param3)
	{
		Vector3 result;

		// Handles the middle stones. nearestStone is set only when the player owns the stone
		// closest to the centre, and opponentStone only when the opponent does. So at most one is
		// non-null, and the last block runs only with an empty house.
		GameObject nearestStone = GetNearestStone (gms.currentPlayer, true);
		
		if (nearestStone) {
			if (IsWayOpen (gms.currentStone, nearestStone) || StoneHaveGuard (gms.currentPlayer, opponent, gms.currentStone, nearestStone) == null) {
				return MakeGuardForStone (gms.currentStone, nearestStone);
			} else if (!IsWayOpen (gms.currentStone, nearestStone)) {
				
				// Reached only when the path is blocked. With param1 and param2 both 40, rolls 0
				// to 39 draw, 40 to 79 take out a reachable opponent house stone, and 80 to 99
				// guard. A take-out that finds no target falls through to the opponent checks.
				int randValue = Random.Range (0, 100);
				
				if(randValue >= 0 && randValue < param1)
				{
					return MakeDraw (gms.currentStone, GetFreeSide (gms.currentStone, true));
				}
							
				if(randValue >= param1 && randValue < param1 + param2) {
					GameObject targetStone = GetOpenStone (opponent, gms.currentStone, true);
								
					if (targetStone) {
						return MakeTakeOut (gms.currentStone, targetStone, GetVec2(targetStone) - GetVec2(gms.currentStone));
					}
				}
						
				if(randValue >= param1 + param2 && randValue < 100)
				{
					return MakeGuard(gms.currentStone, GetFreeSide (gms.currentStone, false), false);
				}
			} 
		}

		GameObject opponentStone = GetNearestStone(opponent, true);
	
		if(opponentStone)
		{
			if(IsWayOpen(gms.currentStone, opponentStone)) {
				
				// The roll must exceed 50, 40 or 20 as difficulty rises. Failing that, zero is
				// returned and DecideAndGetShootPoint falls back to a draw.
				int value = 50;

				if(Global.difficultyLevel == DifficultyLevel.Normal)
					value = 40;
				else if(Global.difficultyLevel == DifficultyLevel.Hard)
					value = 20;
				
				if(Random.Range(0, 100) > value)
				{
					if(Global.difficultyLevel == DifficultyLevel.Hard)
					{
						// Hard first tries a hit-and-roll toward the centre, accepted only if it
						// is non-zero and its contact point is reachable; otherwise a plain
						// take-out is played.
						result = MakeHitAndRoll(gms.currentStone, opponentStone, GetVec2(sms.houseCenter));
						if(result != Vector3.zero && IsWayOpen(gms.currentStone, GetVec2(result)))
						{
							return result;
						}
					}
					return MakeTakeOut(gms.currentStone, opponentStone, GetVec2(opponentStone) - GetVec2(gms.currentStone));
				}
				else
					return Vector3.zero;
			}
			else 
			{
				GameObject stoneGuard = StoneHaveGuard(opponent, gms.currentPlayer, gms.currentStone, opponentStone);
				
				if(stoneGuard != null)
				{
					if(IsWayOpen(stoneGuard, opponentStone) && Random.Range(0, 50) >= 50)
					{
						result = GetRandomV2 (GetVec2(opponentStone), sms.stoneRadius, sms.stoneRadius, true);
						return MakeRaise(gms.currentStone, stoneGuard, (Vector2)result - GetVec2(stoneGuard));
					}
				}
				
				stoneGuard = StoneHaveGuard(gms.currentPlayer, opponent, gms.currentStone, opponentStone);
				
				// A double take-out needs a clear path from the returned stone to the target. With
				// value 100, only Hard (value 60) can pass, on 40 rolls in 100.
				if(stoneGuard != null && IsWayOpen(stoneGuard, opponentStone))
				{
					int value = 100;

					if(Global.difficultyLevel == DifficultyLevel.Hard)
						value = 60;

					if(Random.Range(0, 100) >= value)
					{
						return MakeDoubleTakeOut1(gms.currentStone, stoneGuard, opponentStone);
					}
				}
			}
		}
		
		if (!nearestStone && !opponentStone) 
		{
			// With an empty house, half the rolls try a stone behind the first own guard (zero if
			// there is none); the rest throw a centre guard.
			if (Random.Range (0, 100) < 50) 
			{
				GameObject stone = GetGuard (gms.currentPlayer, gms.currentStone);
				if (stone) 
				{
					return MakeBehindGuard (gms.currentStone, stone, GetFreeSide (gms.currentStone, stone, true));
				}
			} 
			else 
			{
				return MakeGuard(gms.currentStone, DrawShootType.Direct, false);
			}
		}
		
		return Vector3.zero;
	}

	public Vector3 Action41 (bool forFirst, Player opponent)
	{
		// Handles the second-to-last stone. When holding the shot stone, the first thrower takes
		// out a reachable opponent house stone on rolls 70 to 99 and guards otherwise. The second
		// thrower tries the take-out on rolls 30 to 99. Failed attempts fall through.
		if (GetNearestStone (gms.currentPlayer, true)) {
			
			if(forFirst)
			{
				GameObject targetStone = GetOpenStone (opponent, gms.currentStone, true);

				if(Random.Range(0, 100) >= 70)
				{
					if (targetStone) 
					{
						return MakeTakeOut (gms.currentStone, targetStone, GetVec2(targetStone) - GetVec2(gms.currentStone));
					}
				}
				else
				{
					return MakeGuard(gms.currentStone, DrawShootType.Direct, false);
				}
			}
			else
			{
				if (Random.Range (0, 100) >= 30) 
				{
					GameObject targetStone = GetOpenStone (opponent, gms.currentStone, true);
					
					if (targetStone) {
						return MakeTakeOut (gms.currentStone, targetStone, GetVec2(targetStone) - GetVec2(gms.currentStone));
					}
				}
			}
		}
		
		GameObject nearestStone = GetNearestStone (opponent, true);
		
		if (nearestStone) {
			
			// When the opponent holds the shot stone and it is reachable, it is taken out. If
			// blocked, rolls above 80 attack the blocker with a hit-and-roll or a take-out turned
			// up to 0.05 radians. On Hard, 60% of rolls try a double take-out via the stone
			// StoneHaveGuard returns.
			if (IsWayOpen (gms.currentStone, nearestStone)) {
				return MakeTakeOut (gms.currentStone, nearestStone, GetVec2(nearestStone) - GetVec2(gms.currentStone));
			} else {
				GameObject stoneGuard = StoneHaveGuard (opponent, gms.currentPlayer, gms.currentStone, nearestStone);
				
				if (stoneGuard != null) {
					if (Random.Range (0, 100) > 80) {
						Vector3 point = MakeHitAndRoll(gms.currentStone, stoneGuard, GetVec2(sms.houseCenter));
						
						if(point != Vector3.zero)
							return point;
						
						return MakeTakeOut (gms.currentStone, stoneGuard, RandomRotate ((GetVec2(stoneGuard) - GetVec2(gms.currentStone)), 0.05f));
					}
				}				
				
				stoneGuard = StoneHaveGuard (gms.currentPlayer, opponent, gms.currentStone, nearestStone);
				
				if (stoneGuard != null) {
					int value = 100;
					
					if(Global.difficultyLevel == DifficultyLevel.Hard)
						value = 40;

					if (Random.Range (0, 100) >= value && IsWayOpen (stoneGuard, nearestStone)) {
						return MakeDoubleTakeOut1(gms.currentStone, stoneGuard, nearestStone);
					}
				}
			}
		}
		
		return Vector3.zero;
	}

	public Vector3 Action51 (bool forFirst, Player opponent)
	{
		GameObject nearestStone = GetNearestStone (gms.currentPlayer, true);
		
		if (forFirst) {
			
			if (nearestStone) {
				
				// A first thrower holding the shot stone guards it when it is reachable or when
				// StoneHaveGuard(opponent, ...) finds a stone. With the other StoneHaveGuard
				// result, rolls 81 to 99 take out a reachable opponent stone and anything else
				// returns zero.
				if (IsWayOpen (gms.currentStone, nearestStone) || StoneHaveGuard (opponent, gms.currentPlayer, gms.currentStone, nearestStone)) {
					return MakeGuardForStone (gms.currentStone, nearestStone);
				} else if (StoneHaveGuard (gms.currentPlayer, opponent, gms.currentStone, nearestStone)) {
					
					if (Random.Range (0, 100) > 80) {
						GameObject targetStone = GetOpenStone (opponent, gms.currentStone, true);
						
						if (targetStone) {
							return MakeTakeOut (gms.currentStone, targetStone, GetVec2(targetStone) - GetVec2(gms.currentStone));
						}
					}
					
					return Vector3.zero;
				}
			} 
			
			nearestStone = GetNearestStone (opponent, true);
			
			if (nearestStone) {
				
				// For an opponent shot stone, a hit-and-roll to the centre comes first, then a
				// take-out. A block found by StoneHaveGuard(opponent, ...) gives zero; otherwise
				// Hard may play a double take-out on 40 rolls in 100.
				if (IsWayOpen (gms.currentStone, nearestStone)) {
					Vector3 point = MakeHitAndRoll(gms.currentStone, nearestStone, GetVec2(sms.houseCenter));
					
					if(point != Vector3.zero)
						return point;
					
					return MakeTakeOut (gms.currentStone, nearestStone, GetVec2(nearestStone) - GetVec2(gms.currentStone));
				} else if (StoneHaveGuard (opponent, gms.currentPlayer, gms.currentStone, nearestStone)) {
					return Vector3.zero;
				} else {
					GameObject stoneGuard = StoneHaveGuard (gms.currentPlayer, opponent, gms.currentStone, nearestStone);
					if (stoneGuard != null) {

						int value = 100;
						
						if(Global.difficultyLevel == DifficultyLevel.Hard)
							value = 60;

						if (Random.Range (0, 100) >= value) {
							return MakeDoubleTakeOut1 (gms.currentStone, stoneGuard, nearestStone);
						}
					}
				}
			}
		
		} else {
			
			int playerStoneCount = GetStoneCount (gms.currentPlayer);
			int opponentStoneCount = GetStoneCount (opponent);
			// Second thrower: with own stones in the house, a hit-and-roll off an opponent stone
			// is tried on 20%, 50% or 80% of rolls, by difficulty.
			int value = 20;
			
			if(playerStoneCount > 0)
			{
				switch(Global.difficultyLevel)
				{
				case DifficultyLevel.Easy: value = 20; break;
				case DifficultyLevel.Normal: value = 50; break;
				case DifficultyLevel.Hard: value = 80; break;
				}

				if(Random.Range(0, 100) < value)
				{
					GameObject targetStone = SearchForHitAndRoll(opponent, gms.currentStone, true);
				
					if (targetStone) {
						return MakeHitAndRoll(gms.currentStone, targetStone, GetVec2(sms.houseCenter));
					}
				}
			}
			else 
			{	
				//противник находится в доме, необходим рейз
				if(opponentStoneCount > 2)
				{
					// With three or more opponent stones, an own stone is raised toward the
					// centre: always below Hard, and on 60% of rolls on Hard. The force factor is
					// 1 plus GFunc.GetValueF1 of the angle between the two legs divided by 90.
					value = 100;
					if(Global.difficultyLevel == DifficultyLevel.Hard)
						value = 60;
					
					if(Random.Range(0, 100) < value)
					{
						GameObject shootTarget = SearchForRaise (gms.currentPlayer, gms.currentStone);
						
						if(shootTarget)
						{
							Vector2 v1 = GetVec2(shootTarget) - GetVec2(gms.currentStone);
							Vector2 v2 = GetVec2(sms.houseCenter) - GetVec2(shootTarget);

							forceFactor = 1.0f + GFunc.GetValueF1(Vector2.Angle (v1, v2) / 90.0f, 1.0f, 2.5501f);
						
							return MakeRaise (gms.currentStone, shootTarget, GetVec2(sms.houseCenter) - GetVec2(shootTarget));
						}
					}
				}

				// With exactly two opponent stones on Hard, 79% of rolls try MakeCheckForTakeOut.
				if(opponentStoneCount == 2 && Global.difficultyLevel == DifficultyLevel.Hard)
				{
					if(Random.Range(0, 100) > 20)
					{
						return MakeCheckForTakeOut(opponent, gms.currentStone);
					}
				}
			}
		
			// With no own stone in the house and at most one opponent stone, MakeBlankingEnd is
			// played.
			if ((playerStoneCount == 0 && opponentStoneCount == 0) ||
			    (playerStoneCount == 0 && opponentStoneCount == 1)) {
				return MakeBlankingEnd (opponent, gms.currentStone);
			}
		}

		return Vector3.zero;
	}

	public Vector3 DecideAndGetShootPoint(Player opponent)
	{
		// Per-throw state is cleared first and the current stone cached, since the final aim reads
		// csTransform.
		ResetVariables();
		OnUpdateCurrentStone();

		Vector3 result = Vector3.zero;

		int endPlayed = gms.endPlayed;
		int stoneUsed = gms.currentPlayer.stoneUsed;
		
		int stoneCount = Global.stoneCount;
		int endCount = Global.endCount;
		
		int globalAction = 0;
		int endAction = 0;
		// forFirst holds when both players have thrown the same number of stones.
		bool forFirst = (stoneUsed == opponent.stoneUsed);
		
		// Stone phase: with 8 stones, stoneUsed 0 maps to 1, 1 to 2, 2 through 5 to 3, 6 to 4 and
		// 7 to 5. When counts are small, later checks override earlier ones. A value that matches
		// no check leaves 0 and reaches only the fallback.
		if (stoneUsed < 2) 
		{
			globalAction = stoneUsed + 1;
		}

		if (stoneUsed > 1 && stoneUsed < Global.stoneCount - 2) 
		{
			globalAction = 3;
		}

		if (stoneUsed == stoneCount - 2) 
		{
			globalAction = 4;
		}

		if (stoneUsed == stoneCount - 1) 
		{
			globalAction = 5;
		}
		
		// The end phase uses the same scheme with endPlayed and endCount.
		if (endPlayed < 2) 
		{
			endAction = endPlayed + 1;
		}

		if (endPlayed > 1 && endPlayed < endCount - 2) 
		{
			endAction = 3;
		}

		if (endPlayed == endCount - 2) 
		{
			endAction = 4;
		}

		if (endPlayed == endCount - 1) 
		{
			endAction = 5;
		}
		
		// param1 is the percentage threshold passed to the Action methods; its table depends on
		// the phase and on whether this player throws first.
		int param1 = 0;
		
		switch (globalAction) 
		{
		case 1:
			
			if (forFirst) 
			{
				switch (endAction) 
				{
				case 1:
					param1 = 50; break;
				case 2:
					param1 = 20; break;
				case 3:
					param1 = 0; break;
				case 4:
					param1 = 40; break;
				case 5:
					param1 = 20; break;
				}
			} 
			else 
			{
				switch (endAction) 
				{
				case 1:
					param1 = 20; break;
				case 2:
					param1 = 20; break;
				case 3:
					param1 = 50; break;
				case 4:
					param1 = 0; break;
				case 5:
					param1 = 80; break;
				}
			}

			result = Action11(forFirst, opponent, endAction, param1);
			break;
			
		case 2:
			
			switch (endAction) {
			case 1:
				param1 = 20; break;
			case 2:
				param1 = 20; break;
			case 3:
				param1 = 50; break;
			case 4:
				param1 = 0; break;
			case 5:
				param1 = 80; break;
			}

			result = Action21(forFirst, opponent, endAction, param1);
			break;
			
		case 3:
			
			if (forFirst)
				param1 = 30;
			else
				param1 = 20;
			
			// Middle stones use fixed bands of 40 and 40 for draw and take-out.
			result = Action31(opponent, 40, 40, param1);
			break;
			
		case 4:
			
			result = Action41(forFirst, opponent);
			break;
			
		case 5:
			
			// On the last stone on Normal or Hard, outside the final end, a second thrower with no
			// own stone in the house and fewer than two opponent stones there throws a centre
			// guard.
			if (!forFirst && 
			    Global.difficultyLevel != DifficultyLevel.Easy &&
			    endAction != 5 &&
			    GetStoneCount(gms.currentPlayer) == 0 && 
			    GetStoneCount(opponent) < 2) 
			{ 
				result = MakeGuard(gms.currentStone, DrawShootType.Direct, false);
			} 
			else 
			{
				result = Action51(forFirst, opponent);
			}

			break;
		}

		// Any branch that found no shot ends in a draw to the side picked by GetFreeSide.
		if (result == Vector3.zero) {
			result = MakeDraw (gms.currentStone, GetFreeSide (gms.currentStone, true));
		}

		// Returns a force vector: the direction from the stone's current position to the target
		// (height 0), scaled by shootForce.
		return (result - csTransform.position).normalized * shootForce;

	}

}
