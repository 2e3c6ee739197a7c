/*
 * Collectable coin. ApplyBonus does nothing unless IsEnabled is true; otherwise it adds one to the
 * stored coin total, plays the hit sound, raises the static OnCoin event and despawns. Despawn
 * hides all child renderers and the collider, and Respawn restores them.
 */
using UnityEngine;

public class CoinScript : ABonusScript
{
	public delegate void CoinHandler();
	public static CoinHandler OnCoin = () => { };

	private Renderer[] _renderers;
	private Collider _collider;

	private float _y;

	[SerializeField]
	protected MeshRenderer _renderer;

	private void Awake()
	{
		_renderers = gameObject.GetComponentsInChildren<Renderer>();
		_collider = gameObject.GetComponent<Collider>();
		// The starting world height is captured once. World-space respawns then force it: position
		// (4, 0, 30) with _y 1.5 places the coin at (4, 1.5, 30). Local respawns keep the given y.
		_y = transform.position.y;
	}

	public override float Length
	{
		get
		{
			return _renderer.bounds.size.z;
		}
	}

	public override float Height
	{
		get
		{
			return _renderer.bounds.size.y;
		}
	}

	public override void Despawn()
	{
		for(int i = 0; i < _renderers.Length; ++i)
		{
			_renderers[i].enabled = false;
		}
		// With the collider off, a hidden coin gets no further trigger or collision calls until
		// Respawn re-enables it.
		_collider.enabled = false;
		OnOffScreen(this);
	}

	public override void Respawn(Vector3 position, bool localPosition)
	{
		InvisibleOffsetScript.Instance.Register(this);

		if(localPosition)
		{
			transform.localPosition = position;
		}
		else
		{
			position.y = _y;
			transform.position = position;
		}

		for(int i = 0; i < _renderers.Length; ++i)
		{
			_renderers[i].enabled = true;
		}
		_collider.enabled = true;
		OnRespawned(this);
	}

	public override void ApplyBonus(MagnetoScript magneto)
	{
		if(!IsEnabled)
		{
			return;
		}

		GameStateSingleton.Instance.TotalCoins += 1;
		SFXControllerScript.Instance.Play("coinHit");
		OnCoin();
		Despawn();
	}

	public override void InterruptBonus()
	{
	}
}
