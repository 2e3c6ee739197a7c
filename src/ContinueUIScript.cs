/*
 * Extends SmallContinueScript with a pay-with-coins button shown in two styles. ShowGrayed colours
 * the icon and both texts with a tint whose alpha is 0.8, while the Show override uses an opaque
 * colour. Apart from that, both methods do the same steps. They store the price, size the price
 * text, and either start the continue countdown or end the game, depending on the shared
 * _canShowContinue gate.
 */
using UnityEngine.UI;
using UnityEngine;

public class ContinueUIScript : SmallContinueScript {

    [SerializeField]
    private Button _coinsButton;

    [SerializeField]
    private Image _payCoinsIcon;

    [SerializeField]
    private Text _payCoinsText;

    public void ShowGrayed(int coinsToPay)
    {
        // The button stays interactable even in the grayed style.
        _coinsButton.interactable = true;
        _payCoinsIcon.color = new Color(0.819f, 0.792f, 0.898f, 0.8f);
        _coinsToPay = coinsToPay;
        _coinsText.text = _coinsToPay.ToString();
        // Font size: prices below 100 use 64, and larger ones use 54. For example, 99 gets 64 and
        // 100 gets 54.
        if (coinsToPay < 100)
            _coinsText.fontSize = 64;
        else
            _coinsText.fontSize = 54;

        _coinsText.color = new Color(0.819f, 0.792f, 0.898f, 0.8f);
        _payCoinsText.color = new Color(0.819f, 0.792f, 0.898f, 0.8f);

        // The static gate is used up here, so only one continue offer starts until something sets
        // it back to true, as EndGameScript does.
        if (_canShowContinue) {
            _canShowContinue = false;
            _animator.SetTrigger("show");
            Interrupt();
            // Interrupt runs before the new timer coroutine is created, and the field always keeps
            // the latest coroutine so it can be referred to later.
            _timerCoroutine = TimerCoroutine();
            StartCoroutine(_timerCoroutine);
        }
        else {
            // When no continue is allowed, the game is ended and the panel hidden at once, with no
            // countdown.
            NoContinueGame();
            DelayedHide();
        }
    }

    public override void Show(int coinsToPay)
    {
        _coinsButton.interactable = true;
        _payCoinsIcon.color = new Color(0.33f, 0.168f, 0.62f);
        _coinsToPay = coinsToPay;
        _coinsText.text = _coinsToPay.ToString();
        if (coinsToPay < 100)
            _coinsText.fontSize = 64;
        else
            _coinsText.fontSize = 54;

        _coinsText.color = new Color(0.33f, 0.168f, 0.62f);
        _payCoinsText.color = new Color(0.33f, 0.168f, 0.62f);

        if (_canShowContinue) {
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

}
