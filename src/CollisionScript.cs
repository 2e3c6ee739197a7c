/*
 * Relays hits reported to this component into static events: each Hit method raises the matching
 * static delegate with its arguments, so listeners need no reference to the object.
 */
using UnityEngine;

public class CollisionScript : MonoBehaviour
{
	public delegate void ObstacleHitHandler(AObstacleScript obstacle);
	public delegate void WallHitHandler();
	public delegate void BonusHitHandler(ABonusScript bonus, bool overrideCurrentBonus);

	/// <summary>
	/// Each delegate starts as an empty method, so a hit with no subscriber raises nothing and does
	/// not throw.
	/// </summary>
	public static ObstacleHitHandler OnHitObstacle = delegate {};
	public static WallHitHandler OnHitWall = delegate {};
	public static BonusHitHandler OnHitBonus = delegate {};

	public void HitObstacle(AObstacleScript obstacle)
	{
		OnHitObstacle(obstacle);
	}

	public void HitWall()
	{
		OnHitWall();
	}

	public void HitBonus(ABonusScript bonus, bool overrideCurrentBonus)
	{
		OnHitBonus(bonus, overrideCurrentBonus);
	}
}
