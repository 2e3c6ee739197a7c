/*
 * Plays particle effects on collision events. Obstacle hits play the obstacle particles, coin
 * bonuses play the coin particles, and wall hits and shield hits both play the wall particles.
 * Subscriptions follow the component's enabled state.
 */
using UnityEngine;

public class MagnetoCollisionParticles : MonoBehaviour
{
	[SerializeField] private ParticleSystem _obstacleParticles;
	[SerializeField] private ParticleSystem _coinParticles;
	[SerializeField] private ParticleSystem _wallParticles;
	
	private void OnEnable()
	{
		CollisionScript.OnHitObstacle += HitObstacle;
		CollisionScript.OnHitBonus += HitBonus;
		CollisionScript.OnHitWall += HitWall;
		MagnetoScript.OnShieldHit += HitShiled;
	}

	private void OnDisable()
	{
		CollisionScript.OnHitObstacle -= HitObstacle;
		CollisionScript.OnHitBonus -= HitBonus;
		CollisionScript.OnHitWall -= HitWall;
		MagnetoScript.OnShieldHit -= HitShiled;
	}

	private void HitObstacle(AObstacleScript obstacle)
	{
		_obstacleParticles.Play();
	}

	private void HitBonus(ABonusScript bonus, bool _override)
	{
		// Bonuses without a CoinScript play no effect.
		if (bonus.GetComponent<CoinScript>())
		{
			_coinParticles.Play();
		}
	}
	
	private void HitWall()
	{
		_wallParticles.Play();
	}
	
	private void HitShiled(MagnetoScript magneto)
	{
		_wallParticles.Play();
	}
}
