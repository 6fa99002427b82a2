using UnityEngine;

public class PhysicsParams : MonoBehaviour {

	/// <summary>
	/// Global access to the scene's parameters. It stays null until an instance runs Awake.
	/// </summary>
	public static PhysicsParams par;

	#region Настройки физики
	/// <summary>
	/// Если поставить эту галочку, бросок камня всегда будет происходить с заданными ниже силами
	/// </summary>
	[Tooltip("Если поставить эту галочку, бросок камня всегда будет происходить с заданными ниже силами")]
	[Header("Отладка")]
	public bool useDebugShot = false;
	[Tooltip("Множитель силы толчка (задаётся при толчке)")]
	[Header("Толчок")]
	public float forceMultiplier = 1.0f;
	
	[Tooltip("Множитель силы тяги для закручивания")]
	public float angularForceMultiplier = 0.67f;
	
	[Tooltip("Множитель вращения при закручивании")]
	public float rotationForceMultiplier = 5.23f;

	[Header("Свайп")]
	/// <summary>
	/// Фактор скольжения для свайпа
	/// </summary>
	[Tooltip("Фактор скольжения для свайпа (чем больше тем больше скольжение)")]
	public float sweepSlideFactor = 0.409f;
	/// <summary>
	/// Фактор смещения в сторону для свайпа
	/// </summary>
	[Tooltip("Фактор смещения в сторону для свайпа (чем больше тем больше смещения)")]
	public float sweepShiftFactor = 0.360f;
	/// <summary>
	/// Коэффициент усиления тяги смещения для свайпа
	/// </summary>
	[Tooltip("Коэффициент усиления тяги смещения для свайпа")]
	public float sweepBiasMultiplier = 1.0f;
	#endregion

	#region Отладка
	/// <summary>
	/// Сила броска
	/// </summary>
	[Space(10)]
	[Tooltip("Сила броска")]
	public Vector2 debugForce = new Vector2(-50, 3900);
	/// <summary>
	/// Закручивающая сила
	/// </summary>
	[Tooltip("Закручивающая сила")]
	[Range(-180f, 180f)]
	public float debugAngleForce = 90f;
	#endregion

	/// <summary>
	/// Awake runs before any Start, so scripts that read par in Start see it set. Reading it in
	/// another Awake depends on script execution order. With several instances, the last one to
	/// wake wins.
	/// </summary>
	void Awake() {
		par = this;
	}
}
