/*
 * Shield pickup whose timed effect runs as a coroutine started on the collecting MagnetoScript. It
 * raises OnShieldStart and OnShieldEnd and toggles gBonusRespawned. Every shield listens to
 * OnShieldStart, so starting one stops any other shield's timer, and that shield's end event never
 * fires. RemoveShield ends the effect early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShieldScript : ABonusScript
{
	public delegate void ShieldHandler(ShieldScript shield, float time);
	public static ShieldHandler OnShieldStart = (a, b) => {};
	public static ShieldHandler OnShieldEnd = (a, b) => {};

	[SerializeField]
	protected MeshRenderer _renderer;
	[SerializeField]
	protected float _shieldTime = 5;

	private MeshRenderer[] _renderers;

	private float _y;

	private IEnumerator _shieldCoroutine;
	private MagnetoScript _magneto;

	private void Awake()
	{
		_renderers = gameObject.GetComponentsInChildren<MeshRenderer>();
		_y = transform.position.y;
		OnShieldStart += CheckCoroutine;
	}

	private void OnDestroy()
	{
		OnShieldStart -= CheckCoroutine;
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

	public override void Respawn(Vector3 position, bool localPosition)
	{
		// Clears the animator flag left by the previous Despawn before the shield reappears.
		if(GetComponent<Animator>().GetBool("Despawn"))
		{
			GetComponent<Animator>().SetBool("Despawn", false);
		}

		InvisibleOffsetScript.Instance.Register(this);

		if(localPosition)
		{
			transform.localPosition = position;
		}
		else
		{
			// World-space respawns keep the height captured in Awake; local respawns use the given
			// y.
			position.y = _y;
			transform.position = position;
		}

		for(int i = 0; i < _renderers.Length; ++i)
		{
			_renderers[i].enabled = true;
		}
		OnRespawned(this);
	}

	public override void Despawn()
	{
		// Unlike the magnet, this only sets the animator flag and leaves the renderers enabled.
		GetComponent<Animator>().SetBool("Despawn", true);

		OnOffScreen(this);
	}

	private IEnumerator ShieldCoroutine(float time)
	{
		// The events carry _shieldTime rather than the time argument; ApplyBonus passes
		// _shieldTime, so the two match.
		OnShieldStart(this, _shieldTime);
		ABonusScript.gBonusRespawned = true;
		yield return new WaitForSeconds(time);
		OnShieldEnd(this, _shieldTime);
		ABonusScript.gBonusRespawned = false;
	}

	private void CheckCoroutine(ShieldScript shield, float time)
	{
		// _magneto is assigned in ApplyBonus together with _shieldCoroutine, so it is set whenever
		// this branch runs.
		if(shield != this && _shieldCoroutine != null)
		{
			_magneto.StopCoroutine(_shieldCoroutine);
		}
	}

	public void RemoveShield()
	{
		// If ApplyBonus never ran, there is no timer to stop, but OnShieldEnd is still raised and
		// the global flag is still cleared.
		if(_shieldCoroutine != null)
		{
			_magneto.StopCoroutine(_shieldCoroutine);
		}
		OnShieldEnd(this, _shieldTime);
		ABonusScript.gBonusRespawned = false;
	}

	public override void ApplyBonus(MagnetoScript magneto)
	{
		if(!IsEnabled)
		{
			return;
		}

		_magneto = magneto;
		// Collecting the same shield again restarts its timer from the full duration.
		if(_shieldCoroutine != null)
		{
			_magneto.StopCoroutine(_shieldCoroutine);
		}

		_shieldCoroutine = ShieldCoroutine(_shieldTime);
		_magneto.StartCoroutine(_shieldCoroutine);

		Despawn();
	}

	public override void InterruptBonus()
	{
	}
}
