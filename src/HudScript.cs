/*
 * Drives the in-game HUD from static events raised by the gameplay, popup, continue, ad and coin
 * scripts, reading its values from GameStateSingleton. PreStart activates the HUD and resets it
 * for a run. Each glued obstacle refreshes the current score and checks score achievements. Game
 * over promotes the current score to best score when it is higher. Coins and coin achievements
 * refresh on coin events and whenever Show runs. The two achievement flags are cleared by PreStart
 * and set by the shield and magnet events.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HudScript : MonoBehaviour
{
    public delegate void OnHighScore();

    /// <summary>
    /// Starts as an empty delegate so CheckScore can invoke it when nothing has subscribed.
    /// </summary>
    public static OnHighScore NewHighScore = delegate {};

    [SerializeField]
    private Text _bestScore;

    [SerializeField]
    private Text _currentScore;

    [SerializeField]
    private Text _screenshotScore;

    [SerializeField]
    private Text _coins;

    private Animator _animator;

    /// <summary>
    /// Set once a shield is used during the run, which stops the NoShield report; PreStart clears
    /// it.
    /// </summary>
    private bool _cancleShieldAchivement;
    /// <summary>
    /// Same rule for magnets and the NoMagnet report.
    /// </summary>
    private bool _cancleMagnetAchivement;

    //----------------------------- functions

    private void Awake()
    {
        _animator = GetComponent<Animator>();

        // Subscribing here, before the object deactivates itself, keeps the handlers attached
        // while it is hidden, so PreStart can switch it back on.
        PopupScript.OnPopupClosed += this.TriggerAnimation;
        PopupScript.OnHidePopupPrice += this.HideScores;
        SmallContinueScript.OnGameContinueSkipped += this.TriggerAnimation;
        SmallContinueScript.OnPayCoinsToContinue += this.Show;
        AdScript.OnWatchAdToContinue += this.Show;
        CoinScript.OnCoin += this.SetCoinValue;
        MagnetoScript.OnPreStart += this.PreStart;
        MagnetoScript.OnObstacleGlued += this.UpdateScore;
        MagnetoScript.OnGameOver += this.CheckScore;
        MagnetoScript.OnUseShield += this.CancelNoShieldAchivement;
        MagnetoScript.OnUseMagnet += this.CancelNoMagnetAchivement;

        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        // The events are static and outlive this component, so each handler added in Awake is
        // removed here.
        PopupScript.OnPopupClosed -= this.TriggerAnimation;
        PopupScript.OnHidePopupPrice -= this.HideScores;
        SmallContinueScript.OnGameContinueSkipped -= this.TriggerAnimation;
        SmallContinueScript.OnPayCoinsToContinue -= this.Show;
        AdScript.OnWatchAdToContinue -= this.Show;
        CoinScript.OnCoin -= this.SetCoinValue;
        MagnetoScript.OnPreStart -= this.PreStart;
        MagnetoScript.OnObstacleGlued -= this.UpdateScore;
        MagnetoScript.OnGameOver -= this.CheckScore;
        MagnetoScript.OnUseShield -= this.CancelNoShieldAchivement;
        MagnetoScript.OnUseMagnet -= this.CancelNoMagnetAchivement;
    }

    private void PreStart(MagnetoScript magneto)
    {
        gameObject.SetActive(true); 

        _cancleShieldAchivement = false;
        _cancleMagnetAchivement = false;
        SetCoins(GameStateSingleton.Instance.TotalCoins);
        SetCurrentScore(0);

        // Re-enables the texts that HideScores may have disabled.
        _bestScore.enabled = true;
        _currentScore.enabled = true;
        _coins.enabled = true;
    }

    private void HideScores()
    {
        _bestScore.enabled = false;
        _currentScore.enabled = false;
        _coins.enabled = false;
    }

    private void UpdateScore(MagnetoScript magneto, AObstacleScript obstacle, float timer)
    {
        SetCurrentScore(GameStateSingleton.Instance.CurrentScore);
        CheckScoreAchivement();
    }

    private void CheckScore(MagnetoScript magneto)
    {
        // The test is strictly greater, so equalling the best score neither rewrites it nor raises
        // NewHighScore.
        if (GameStateSingleton.Instance.CurrentScore > GameStateSingleton.Instance.BestScore)
        {
            GameStateSingleton.Instance.BestScore = GameStateSingleton.Instance.CurrentScore;
            NewHighScore();
        }

        // Runs on every game over, so the best score label and its report are updated even without
        // a new record.
        SetBestScore(GameStateSingleton.Instance.BestScore);
        GC.Collect();
    }

    private void SetCoinValue()
    {
        SetCoins(GameStateSingleton.Instance.TotalCoins);
        CheckCoinsAchivement();
    }

    public void SetCoins(int coins)
    {
        _coins.text = string.Format("{0}", coins);
    }

    public void SetBestScore(int bestScore)
    {
        // Writes the number after a fixed label and reports it through GCControler.GCReportScore
        // each time the label is set.
        _bestScore.text = string.Format("最好成绩 {0}", bestScore);
        GCControler.GCReportScore(bestScore);
    }

    public void SetCurrentScore(int currentScore)
    {
        _currentScore.text = string.Format("{0}", currentScore);
        // Keeps the screenshot text identical to the visible score.
        _screenshotScore.text = _currentScore.text;

        // Forces a collection on multiples of ten, including the 0 that PreStart sets; for
        // example, scores 10 and 20 collect and 11 does not.
        if (currentScore % 10 == 0)
        {
            GC.Collect();
        }
    }

    public void TriggerAnimation()
    {
        _animator.SetTrigger("show");
    }

    public void Show()
    {
        SetCoinValue();

        _animator.SetTrigger("appear");
    }

    private void CancelNoShieldAchivement(MagnetoScript magneto)
    {
        _cancleShieldAchivement = true;
    }

    private void CancelNoMagnetAchivement(MagnetoScript magneto)
    {
        _cancleMagnetAchivement = true;
    }

    private void CheckScoreAchivement()
    {
        // These checks repeat on every glued obstacle from score 10 on, so the same achievement is
        // reported again for later obstacles.
        if (GameStateSingleton.Instance.CurrentScore >= 10 && !_cancleShieldAchivement)
        {
            GCControler.GCReportAchivement(GCControler.Achivements.NoShield, 100);
        }

        if (GameStateSingleton.Instance.CurrentScore >= 10 && !_cancleMagnetAchivement)
        {
            GCControler.GCReportAchivement(GCControler.Achivements.NoMagnet, 100);
        }

        // The tier ranges do not overlap: 12 reports LightWeight, 17 HeavyWeight and 22
        // SolidWorker, scores 25 to 99 report no tier, and 100 or more reports Tytan.
        if (GameStateSingleton.Instance.CurrentScore >= 10 && GameStateSingleton.Instance.CurrentScore < 15)
        {
            GCControler.GCReportAchivement(GCControler.Achivements.LightWeight, 100);

        }
        else if (GameStateSingleton.Instance.CurrentScore >= 15 && GameStateSingleton.Instance.CurrentScore < 20)
        {
            GCControler.GCReportAchivement(GCControler.Achivements.HeavyWeight, 100);

        }
        else if (GameStateSingleton.Instance.CurrentScore >= 20 && GameStateSingleton.Instance.CurrentScore < 25)
        {
            GCControler.GCReportAchivement(GCControler.Achivements.SolidWorker, 100);

        }
        else if (GameStateSingleton.Instance.CurrentScore >= 100)
        {
            GCControler.GCReportAchivement(GCControler.Achivements.Tytan, 100);
        }
    }

    private void CheckCoinsAchivement()
    {
        // Uses total coins owned, not coins from this run: 75 reports PouchOfGold, 150 GoldMiner
        // and 200 or more RichAsKing, while under 50 reports nothing.
        if (GameStateSingleton.Instance.TotalCoins >= 50 && GameStateSingleton.Instance.TotalCoins < 100)
        {
            GCControler.GCReportAchivement(GCControler.Achivements.PouchOfGold, 100);
        }
        else if (GameStateSingleton.Instance.TotalCoins >= 100 && GameStateSingleton.Instance.TotalCoins < 200)
        {
            GCControler.GCReportAchivement(GCControler.Achivements.GoldMiner, 100);
        }
        else if (GameStateSingleton.Instance.TotalCoins >= 200)
        {
            GCControler.GCReportAchivement(GCControler.Achivements.RichAsKing, 100);
        }
    }
}
