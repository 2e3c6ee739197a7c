/*
 * Speed pickup whose timed effect runs on the collecting MagnetoScript. It raises OnSpeedoStart
 * and OnSpeedoEnd and toggles gBonusRespawned. Every speedo listens to OnSpeedoStart, so starting
 * one stops another's timer. Each speedo also listens for direction-block entry: while its effect
 * runs, each block entered restarts the timer with one second, replacing whatever time remained.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpeedoScript : ABonusScript
{
	public delegate void SpeedoHandler(SpeedoScript speedo);
	public static SpeedoHandler OnSpeedoStart = (a) => {};
	public static SpeedoHandler OnSpeedoEnd = (a) => {};

	[SerializeField]
	protected MeshRenderer _renderer;
	[SerializeField]
	private float _speedoTime = 5;

	private MeshRenderer[] _renderers;

	private float _y;

	private IEnumerator _speedoCoroutine;
	/// <summary>
	/// True only between the start and end of this speedo's coroutine; ContinueSpeedo acts only
	/// while it is set.
	/// </summary>
	private bool _isRunning;
	private MagnetoScript _magneto;

	private void Awake()
	{
		_renderers = gameObject.GetComponentsInChildren<MeshRenderer>();
		_y = transform.position.y;
		OnSpeedoStart += CheckCoroutine;
		DirectionBlockScript.OnDirectionBlockEntered += ContinueSpeedo;
	}

	private void OnDestroy()
	{
		OnSpeedoStart -= CheckCoroutine;
		DirectionBlockScript.OnDirectionBlockEntered -= ContinueSpeedo;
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

	public float SpeedoTime
	{
		get { return _speedoTime; }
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
		for(int i = 0; i < _renderers.Length; ++i)
		{
			_renderers[i].enabled = false;
		}
		OnOffScreen(this);
	}

	private IEnumerator SpeedoCoroutine(float time)
	{
		_isRunning = true;
		// Each restart raises this event again, which also stops any other speedo whose timer is
		// running.
		OnSpeedoStart(this);
		ABonusScript.gBonusRespawned = true;
		yield return new WaitForSeconds(time);
		_isRunning = false;
		OnSpeedoEnd(this);
		ABonusScript.gBonusRespawned = false;
	}

	private void CheckCoroutine(SpeedoScript speedo)
	{
		if(speedo != this && _speedoCoroutine != null)
		{
			_magneto.StopCoroutine(_speedoCoroutine);
			// Marking a stopped speedo as not running keeps later direction blocks from restarting
			// it; its OnSpeedoEnd never fires.
			_isRunning = false;
		}
	}

	private void ContinueSpeedo(DirectionBlockScript block)
	{
		if(!_isRunning)
		{
			return;
		}

		if(_speedoCoroutine != null)
		{
			_magneto.StopCoroutine(_speedoCoroutine);
		}

		// Picked up at t=0 with a 5 s duration, a direction block entered at t=2 ends the effect
		// at t=3.
		_speedoCoroutine = SpeedoCoroutine(1.0f);
		_magneto.StartCoroutine(_speedoCoroutine);
	}

	public override void ApplyBonus(MagnetoScript magneto)
	{
		if(!IsEnabled)
		{
			return;
		}

		_magneto = magneto;
		// Collecting the same speedo again restarts its timer from the full _speedoTime.
		if(_speedoCoroutine != null)
		{
			_magneto.StopCoroutine(_speedoCoroutine);
		}

		_speedoCoroutine = SpeedoCoroutine(_speedoTime);
		_magneto.StartCoroutine(_speedoCoroutine);

		Despawn();
	}

	public override void InterruptBonus()
	{
	}
}
