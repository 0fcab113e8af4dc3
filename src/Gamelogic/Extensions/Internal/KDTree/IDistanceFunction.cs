/*
 * Declares a contract for 2D point-to-point and point-to-rectangle distances.
 */
using UnityEngine;

namespace Gamelogic.Extensions.Internal.KDTree
{
	public interface IDistanceFunction
	{
		float Distance(Vector2 p1, Vector2 p2);
		float DistanceToRectangle(Vector2 point, Vector2 min, Vector2 max);
	}
}
