/*
 * A coin-priced continue prompt. Show displays the price, and if the player cannot afford it, the
 * prompt ends at once through NoContinueGame. Otherwise Show claims the static _canShowContinue
 * flag and starts a countdown. PayCoins deducts from GameStateSingleton's total and raises
 * OnPayCoinsToContinue; an expired countdown or too few coins raises OnGameContinueSkipped.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SmallContinueScript : MonoBehaviour {

	public delegate void SmallContinueHandler();
	public static SmallContinueHandler OnPayCoinsToContinue = delegate { };
	public static SmallContinueHandler OnGameNoContinue = delegate { };
	public static SmallContinueHandler OnGameContinueSkipped = delegate { };

	[SerializeField]
	protected Slider _slider;

	[SerializeField]
	protected Text _coinsText;

	[SerializeField]
	protected float _decisionTime = 5;

	[SerializeField]
	protected float _skipTime = 1.5f;

	/// <summary>
	/// Static and shared with SmallAdContinueScript, so only one prompt holds it at a time; each
	/// outcome path sets it back to true.
	/// </summary>
	public static bool _canShowContinue = true;
	protected IEnumerator _timerCoroutine;

	protected float _timer;
	protected Animator _animator;

	protected int _coinsToPay;

	private void Awake() {
		_animator = GetComponent<Animator>();
		gameObject.SetActive(false);
	}

	public virtual void Show(int coinsToPay) {

		_coinsToPay = coinsToPay;
		_coinsText.text = _coinsToPay.ToString();

		// Example: a cost of 50 with 30 coins goes straight to no-continue, with no animation or
		// countdown.
		if(!HasCoins(_coinsToPay)) {
			//Skip Continue
			NoContinueGame();
			return;
		}

		if(_canShowContinue) {
			_canShowContinue = false;
			_animator.SetTrigger("show");
			Interrupt();
			_timerCoroutine = TimerCoroutine();
			StartCoroutine(_timerCoroutine);
		}
		else {
			NoContinueGame();
			DelayedHide();
		}
	}

	public void Skip() {
		_timer = Mathf.Clamp(_timer + _skipTime, 0, _decisionTime);
		SFXControllerScript.Instance.Play("play");
	}

	/// <summary>
	/// Only stops the countdown; no event is raised, and the flag stays claimed.
	/// </summary>
	public void continueGame() {
		Debug.Log ("click here");
		Interrupt ();
	}
	public void PayCoins() {
		// The balance is checked again at press time; if there are too few coins, the press counts
		// as a skipped continue rather than a refusal.
		if(GameStateSingleton.Instance.TotalCoins >= _coinsToPay) {
			SFXControllerScript.Instance.Play("play");
			GameStateSingleton.Instance.TotalCoins -= _coinsToPay;
			Interrupt();
			OnPayCoinsToContinue();
			DelayedHide();
		}
		else {
			SkipContinueGame();
		}
	}

	public void NoContinueGame() {
		Interrupt();
		_canShowContinue = true;
		OnGameNoContinue();
		DelayedHide();
	}

	public void SkipContinueGame() {
		Interrupt();
		_canShowContinue = true;
		OnGameContinueSkipped();
		DelayedHide();

	}

	public void Interrupt() {
		if(_timerCoroutine != null) {
			StopCoroutine(_timerCoroutine);
		}
	}

	protected bool HasCoins(int coinsToPay) {
		return GameStateSingleton.Instance.TotalCoins >= coinsToPay;
	}

	protected IEnumerator TimerCoroutine() {

		_timer = 0;

		// The loop ends because Clamp returns exactly _decisionTime once it is reached.
		while(_timer != _decisionTime) {
			yield return null;

			_timer = Mathf.Clamp(_timer + Time.smoothDeltaTime, 0, _decisionTime);
			_slider.value = (_decisionTime - _timer) / _decisionTime;
		}

		_animator.SetTrigger("show");
		DelayedHide();
		SkipContinueGame();
	}

	public void DelayedHide() {
		StartCoroutine(HideCoroutine());
	}

	protected IEnumerator HideCoroutine() {

		yield return new WaitForSeconds(1f);

		gameObject.SetActive(false);
	}
}
