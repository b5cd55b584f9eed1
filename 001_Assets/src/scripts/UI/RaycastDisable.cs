/*
 * Rejects every raycast point, so graphics on this object and its children never receive pointer
 * hits.
 */
using UnityEngine;
 
namespace Jallalio.UI {
 
public class RaycastDisable : MonoBehaviour, ICanvasRaycastFilter
{
 
	/// <summary>
	/// 当たり判定無効化
	/// </summary>
	public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
	{
		return false;
	}
}
}
