/*
 * Magnet pickup whose timed effect runs as a coroutine started on the MagnetoScript that collected
 * it, not on this object. The start raises OnMagnetStart and sets gBonusRespawned, and the end
 * raises OnMagnetEnd and clears it. Every magnet listens to OnMagnetStart, so starting one stops
 * any other magnet's running timer, whose end event then never fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MagnetScript : ABonusScript
{
	public delegate void MagnetHandler(MagnetScript magnet, float time);
	public static MagnetHandler OnMagnetStart = (a, b) => {};
	public static MagnetHandler OnMagnetEnd = (a, b) => {};

	[SerializeField]
	protected MeshRenderer _renderer;
	[SerializeField]
	protected float _magnetTime = 5;

	private MeshRenderer[] _renderers;

	private float _y;

	private IEnumerator _magnetCoroutine;
	private MagnetoScript _magneto;

	private void Awake()
	{
		_renderers = gameObject.GetComponentsInChildren<MeshRenderer>();
		_y = transform.position.y;
		OnMagnetStart += CheckCoroutine;
	}

	private void OnDestroy()
	{
		OnMagnetStart -= CheckCoroutine;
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
		// Clears the animator flag left by the previous Despawn before the magnet reappears.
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
		GetComponent<Animator>().SetBool("Despawn", true);

		for(int i = 0; i < _renderers.Length; ++i)
		{
			_renderers[i].enabled = false;
		}
		OnOffScreen(this);
	}

	private IEnumerator MagnetCoroutine(float time)
	{
		// The events carry _magnetTime rather than the time argument; ApplyBonus passes
		// _magnetTime, so the two match.
		OnMagnetStart(this, _magnetTime);
		ABonusScript.gBonusRespawned = true;
		yield return new WaitForSeconds(time);
		OnMagnetEnd(this, _magnetTime);
		ABonusScript.gBonusRespawned = false;
	}

	private void CheckCoroutine(MagnetScript magnet, float time)
	{
		// _magneto is set in ApplyBonus along with _magnetCoroutine, so it is assigned whenever
		// this branch uses it.
		if(magnet != this && _magnetCoroutine != null)
		{
			_magneto.StopCoroutine(_magnetCoroutine);
		}
	}

	public override void ApplyBonus(MagnetoScript magneto)
	{
		if(!IsEnabled)
		{
			return;
		}

		_magneto = magneto;
		// Collecting the same magnet again restarts its timer from the full duration instead of
		// adding time.
		if(_magnetCoroutine != null)
		{
			_magneto.StopCoroutine(_magnetCoroutine);
		}

		_magnetCoroutine = MagnetCoroutine(_magnetTime);
		_magneto.StartCoroutine(_magnetCoroutine);

		Despawn();
	}

	public override void InterruptBonus()
	{
	}
}
