/*
 * Runs the player object through a game. Start hooks input, collision, bonus, continue and start
 * events, and this object turns them into its own static events such as game start, glue, shield
 * hit and game over. Play is gated by _isEnabled: ReleaseGameStart sets it, while Hit and the
 * speedo start handler clear it. The tap, collision, bonus and shield-start handlers do nothing
 * while it is false. Shield and magnet are spheres that coroutines grow and shrink, and their
 * IEnumerator handles are kept in fields so later calls can stop them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class MagnetoScript : MonoBehaviour
{
    #region delegates
    public delegate void MagnetoHandler(MagnetoScript magneto);
    public delegate void MagnetoHitHandler(MagnetoScript magneto, AObstacleScript obstacle, float timer);
    public delegate void MagnetoCountdownHandler();
    public delegate void MagnetHandler();
    #endregion

    #region events
    /// <summary>
    /// Each event starts as an empty delegate, so it can be raised without a null check even when
    /// nothing has subscribed.
    /// </summary>
    public static MagnetoHandler OnPreStart = delegate {};
    public static MagnetoHandler OnGameStart = delegate {};
    public static MagnetoHandler OnGameOver = delegate {};
    public static MagnetoHandler OnDirectionChange = delegate {};
    public static MagnetoHandler OnShieldHit = delegate {};
    public static MagnetoHandler OnUseShield = delegate {};
    public static MagnetoHandler OnUseMagnet = delegate {};
    public static MagnetoHitHandler OnObstacleGlued = delegate {};
    public static MagnetoCountdownHandler OnCountDownStart = delegate {};
    public static MagnetHandler OnMagnetStop = delegate {};

    [SerializeField] Transform _view;
    [SerializeField] MagnetoSize _size;
    [SerializeField] MeshRenderer _shield;
    [SerializeField] ParticleSystem _shieldParticles;
    [SerializeField] MeshRenderer _magnet;
    [SerializeField] ParticleSystem _magnetParticles;
    [SerializeField] float _magnetRange = 10;
    [SerializeField] float _hitWaitTime = 0.5f;
    [SerializeField] float _startDelay = 2;
    #endregion
    /// <summary>
    /// Coin total captured whenever a run is prepared or a continue starts. It is static, so it is
    /// shared and readable without a reference to this object.
    /// </summary>
    public static int startCoins = 0;
    private SFXControllerScript _sfx;

    private bool _isEnabled;
    private bool _hasShield;
    private bool _turnSound = false;
    private ShieldScript _currentShield;
    private float _shieldTime;

    /// <summary>
    /// Handles of started coroutines, kept so that StopCoroutine can stop the exact instance that
    /// was started.
    /// </summary>
    private IEnumerator _blinkBeforeDisableShield;
    private IEnumerator _magnetShield;
    private IEnumerator _magnetShieldCountDown;

    /// <summary>
    /// These flags let OnUseShield and OnUseMagnet fire at most once between resets, which happen
    /// in StartGame and RestartGame.
    /// </summary>
    private bool _firstTimeUseShield = false;
    private bool _firstTimeUseMagnet = false;

    public float MagnetRange { get { return _magnetRange; } }
    public bool IsEnabled
    {
        get { return _isEnabled; }
    }
    public Transform View
    {
        get { return _view; }
    }
    public float CurrentSize
    {
        get { return _size.Size; }
    }
    #region public methods
    /// <summary>
    /// Every subscription here is undone in OnDestroy. The events are static and would otherwise
    /// keep invoking this component after it is destroyed.
    /// </summary>
    void Start()
    {
        _sfx = SFXControllerScript.Instance;

        InputScript.OnTap += OnTap;

        CollisionScript.OnHitObstacle += OnObstacleHit;
        CollisionScript.OnHitWall += WallHit;
        CollisionScript.OnHitBonus += OnBonusHit;

        ShieldScript.OnShieldStart += ShieldOn;
        ShieldScript.OnShieldEnd += ShieldOff;

        MagnetScript.OnMagnetStart += MagnetOn;
        MagnetScript.OnMagnetEnd += MagnetOff;

        SpeedoScript.OnSpeedoStart += Disable;
        SpeedoScript.OnSpeedoEnd += Enable;

        CameraScript.OnOffsetReached += OffsetGameOver;
        SmallContinueScript.OnPayCoinsToContinue += StartGame;

        AdScript.OnWatchAdToContinue += StartGame;
        TutorialScript.OnTutorialFinished += EnableTurnSound;

        TapTapAnimationScript.CanStartGame += ReleaseGameStart;

        // Prepares the first run. Play only begins when CanStartGame invokes ReleaseGameStart.
        RestartGame();
    }

    void OnDestroy()
    {
        InputScript.OnTap -= OnTap;

        CollisionScript.OnHitWall -= WallHit;
        CollisionScript.OnHitObstacle -= OnObstacleHit;
        CollisionScript.OnHitBonus -= OnBonusHit;

        ShieldScript.OnShieldStart -= ShieldOn;
        ShieldScript.OnShieldEnd -= ShieldOff;

        MagnetScript.OnMagnetStart -= MagnetOn;
        MagnetScript.OnMagnetEnd -= MagnetOff;

        SpeedoScript.OnSpeedoStart -= Disable;
        SpeedoScript.OnSpeedoEnd -= Enable;

        CameraScript.OnOffsetReached -= OffsetGameOver;
        SmallContinueScript.OnPayCoinsToContinue -= StartGame;

        AdScript.OnWatchAdToContinue -= StartGame;
        TutorialScript.OnTutorialFinished -= EnableTurnSound;

        TapTapAnimationScript.CanStartGame -= ReleaseGameStart;
    }

    /// <summary>
    /// Used by both continue paths, paying coins or watching an ad. It clears the first-use flags,
    /// raises OnCountDownStart and creates a fresh, unstarted blink handle for later StopCoroutine
    /// calls. It does not set _isEnabled itself.
    /// </summary>
    public void StartGame()
    {
        Plugin_Miririo.Instance.destroyBanner();

        _firstTimeUseShield = false;
        _firstTimeUseMagnet = false;

        OnCountDownStart();
        _blinkBeforeDisableShield = BlinkBeforeDisable();
        startCoins = GameStateSingleton.Instance.TotalCoins;
        Debug.Log("startCoins=" + startCoins);
        Lk.lk = false;

        Plugin_Miririo.Instance.LevelStart();
        Plugin_Miririo.Instance.InitBanner();
    }

    /// <summary>
    /// Prepares a new run by hiding the magnet and resetting game state and size. It then raises
    /// OnPreStart so listeners, such as the continue-position script, restore their initial state.
    /// </summary>
    public void RestartGame()
    {
        _firstTimeUseShield = false;
        _firstTimeUseMagnet = false;

        ResetMagnet();
        GameStateSingleton.Instance.ResetGameState();
        _size.Reset();
        OnPreStart(this);
        startCoins = GameStateSingleton.Instance.TotalCoins;
        Debug.Log("startCoins=" + startCoins);
        Lk.lk = true;
    }

    public void PlayRestartGameSound()
    {
        SFXControllerScript.Instance.Play("select");
    }

    public void PlayClickSound()
    {
        _sfx.Play("play");
    }

    public void ShowCharacters()
    {
        _sfx.Play("play");
        SceneManager.LoadScene("characters");
        Plugin_Miririo.Instance.destroyBanner();
    }

    public void ShowTrophies()
    {
        _sfx.Play("play");
        SceneManager.LoadScene("trophies");
        Plugin_Miririo.Instance.destroyBanner();
    }
    #endregion

    #region private methods
    void EnableTurnSound()
    {
        _turnSound = true;
    }
    /// <summary>
    /// Opens play with the turn sound off. If the tutorial was already shown, it raises
    /// OnTutorialFinished right away, and EnableTurnSound then switches the sound back on.
    /// </summary>
    void ReleaseGameStart()
    {
        _isEnabled = true;
        _turnSound = false;
        _sfx.DisableHighPass();
        OnGameStart(this);

        if (GameStateSingleton.Instance.WasTutorialShowed)
        {
            TutorialScript.OnTutorialFinished();
        }
    }

    void Disable(SpeedoScript speedo)
    {
        _isEnabled = false;
    }

    void Enable(SpeedoScript speedo)
    {
        _isEnabled = true;
    }

    /// <summary>
    /// Stores the shield source and its duration, stops any blink still pending from an earlier
    /// shield, then grows the sphere. The new blink timer only starts once growth finishes.
    /// </summary>
    void ShieldOn(ShieldScript shield, float time)
    {
        if (!_isEnabled)
        {
            return;
        }
        _currentShield = shield;
        _shieldTime = time;
        _hasShield = true;
        _shield.enabled = true;
        _shieldParticles.Play();
        StopCoroutine(_blinkBeforeDisableShield);
        StartCoroutine(EnableShield());

        if (!_firstTimeUseShield)
        {
            OnUseShield(this);
            _firstTimeUseShield = true;
        }

        GCControler.GCReportAchivement(GCControler.Achivements.Shield, 100);
        _sfx.Play("shieldHit");
        _sfx.PlayBonus("shieldRay");
    }

    /// <summary>
    /// Lerps the scale toward 6 + size at rate 5 per second. A lerp only approaches its target, so
    /// the loop ends at 5.9 + size: with size 1, scale grows from 0 and stops near 6.9. If the
    /// shield was removed meanwhile, it exits without starting the blink.
    /// </summary>
    IEnumerator EnableShield()
    {
        while (_shield.transform.localScale.x < (5.9f + CurrentSize))
        {
            if (!_hasShield)
            {
                yield break;
            }
            _shield.transform.localScale = Vector3.Lerp(_shield.transform.localScale, Vector3.one * (6 + CurrentSize), Time.deltaTime * 5);
            yield return null;
        }
        _blinkBeforeDisableShield = BlinkBeforeDisable();
        StartCoroutine(_blinkBeforeDisableShield);
    }

    /// <summary>
    /// Timing is counted from the end of growth. With a 10 s shield it waits 7 s and sets Blink,
    /// then waits 2 s more and turns the shield off, 9 s in total.
    /// </summary>
    IEnumerator BlinkBeforeDisable()
    {
        yield return new WaitForSeconds(_shieldTime - 3);
        if (_hasShield)
        {
            _shield.GetComponent<Animator>().SetBool("Blink", true);
        }
        yield return new WaitForSeconds(2);
        ShieldOff();
    }

    /// <summary>
    /// Handler for the shield source's end event. It ignores its arguments and behaves like the
    /// parameterless overload.
    /// </summary>
    void ShieldOff(ShieldScript shield, float time)
    {
        _hasShield = false;
        _currentShield = null;

        StartCoroutine(DisableShield());
    }

    void ShieldOff()
    {
        _hasShield = false;
        _currentShield = null;

        StartCoroutine(DisableShield());
    }

    /// <summary>
    /// Shrinks the shield at the same rate until its scale falls to 0.1. ResetShield then snaps it
    /// to exactly zero.
    /// </summary>
    IEnumerator DisableShield()
    {
        while (_shield.transform.localScale.x > 0.1f)
        {
            _shield.transform.localScale = Vector3.Lerp(_shield.transform.localScale, Vector3.zero, Time.deltaTime * 5);
            yield return null;
        }

        ResetShield();
    }

    /// <summary>
    /// Also called directly by the shield-hit branch and by Hit, which hide the shield instantly
    /// without the shrink animation.
    /// </summary>
    void ResetShield()
    {
        _sfx.StopBonus();
        StopCoroutine(_blinkBeforeDisableShield);
        _shieldParticles.Stop();
        _shield.enabled = false;
        _shield.transform.localScale = Vector3.zero;
        _shield.GetComponent<Animator>().SetBool("Blink", false);
    }

    /// <summary>
    /// Hitting a wall ends the run regardless of shield or size.
    /// </summary>
    void WallHit()
    {
        if (!_isEnabled)
        {
            return;
        }
        Hit();
        OnGameOver(this);
        _sfx.EnableHighPass();
    }

    /// <summary>
    /// Chooses between three outcomes by comparing sizes. An obstacle no larger than the player is
    /// glued: it adds to the size and adds one to the score. A larger obstacle is absorbed by an
    /// active shield, which is spent. Otherwise the run ends. For example, size 3 glues a size-3
    /// obstacle, but a size-4 one needs the shield.
    /// </summary>
    void OnObstacleHit(AObstacleScript obstacle)
    {
        if (!_isEnabled)
        {
            return;
        }
        if (obstacle.Size <= CurrentSize)
        {
            _size.AddPoints(obstacle.AddToMagnetoSize);
            GameStateSingleton.Instance.CurrentScore += 1;
            GameStateSingleton.Instance.SaveObstacleTakenInfo(obstacle.TypeTag);
            OnObstacleGlued(this, obstacle, _hitWaitTime);
            _sfx.Play("obstacleHit");
        }
        else if (_hasShield && _currentShield != null)
        {
            obstacle.Despawn();
            _currentShield.RemoveShield();
            OnShieldHit(this);
            _sfx.Play("crash");
            ResetShield();
        }
        else
        {
            _sfx.EnableHighPass();
            Hit();
            OnGameOver(this);
        }
    }

    /// <summary>
    /// Fires when the camera offset limit is reached. Unlike the other game-over paths, it does not
    /// check _isEnabled first.
    /// </summary>
    void OffsetGameOver()
    {
        GCControler.GCReportAchivement(GCControler.Achivements.SlalomGigant, 100);
        Hit();
        OnGameOver(this);
    }

    /// <summary>
    /// Shared teardown for every game-over path: it disables play and hides the shield and magnet
    /// at once. The magnet grow coroutine is stopped only if one was ever started.
    /// </summary>
    void Hit()
    {
        _sfx.Play("crash");
        _isEnabled = false;
        ResetShield();
        ResetMagnet();
        if (_magnetShield != null)
        {
            StopCoroutine(_magnetShield);
        }
    }

    /// <summary>
    /// Each bonus applies its own effect to this object, and only while play is enabled.
    /// overrideCurrentBonus is not read.
    /// </summary>
    void OnBonusHit(ABonusScript bonus, bool overrideCurrentBonus = true)
    {
        if(!_isEnabled)
        {
            return;
        }
        bonus.ApplyBonus(this);
    }

    /// <summary>
    /// Not gated by _isEnabled. A new magnet picked up while one is active restarts both
    /// coroutines, so the duration counts from the latest pickup and does not add up. A 5 s magnet
    /// taken 3 s into another ends 5 s later.
    /// </summary>
    void MagnetOn(MagnetScript magnet, float time)
    {
        _magnetParticles.Play();
        if (_magnetShieldCountDown != null)
        {
            StopCoroutine(_magnetShieldCountDown);
            StopCoroutine(_magnetShield);
        }
        _magnetShield = EnableMagnet();
        _magnetShieldCountDown = CountDown(time);
        StartCoroutine(_magnetShield);
        StartCoroutine(_magnetShieldCountDown);

        if (!_firstTimeUseMagnet)
        {
            OnUseMagnet(this);
            _firstTimeUseMagnet = true;
        }

        GCControler.GCReportAchivement(GCControler.Achivements.Magnet, 100);
        _sfx.Play("magnetHit");
        _sfx.PlayBonus("magnetRay");
    }

    /// <summary>
    /// Turns the magnet off after its duration, unless MagnetOff from the source's end event runs
    /// first.
    /// </summary>
    IEnumerator CountDown(float time)
    {
        yield return new WaitForSeconds(time);
        MagnetOff();
    }

    /// <summary>
    /// The grow coroutine has no abort check, so it is stopped before shrinking; otherwise both
    /// coroutines would write the scale every frame.
    /// </summary>
    void MagnetOff()
    {
        StopCoroutine(_magnetShieldCountDown);
        StopCoroutine(_magnetShield);
        StartCoroutine(DisableMagnet());
    }

    void MagnetOff(MagnetScript magnet, float time)
    {
        StopCoroutine(_magnetShieldCountDown);
        StopCoroutine(_magnetShield);
        StartCoroutine(DisableMagnet());
    }

    /// <summary>
    /// Same grow pattern as the shield, but toward 4 + size, ending at 3.9 + size.
    /// </summary>
    IEnumerator EnableMagnet()
    {
        while (_magnet.transform.localScale.x < (3.9f + CurrentSize))
        {
            _magnet.transform.localScale = Vector3.Lerp(_magnet.transform.localScale, Vector3.one * (4 + CurrentSize), Time.deltaTime * 5);
            yield return null;
        }
    }

    /// <summary>
    /// Particles stop immediately, while OnMagnetStop is raised only after the sphere has shrunk
    /// below 0.1.
    /// </summary>
    IEnumerator DisableMagnet()
    {
        _magnetParticles.Stop();
        while (_magnet.transform.localScale.x > 0.1f)
        {
            _magnet.transform.localScale = Vector3.Lerp(_magnet.transform.localScale, Vector3.zero, Time.deltaTime * 5);
            yield return null;
        }
        OnMagnetStop();
        ResetMagnet();
    }

    void ResetMagnet()
    {
        _sfx.StopBonus();
        _magnetParticles.Stop();
        _magnet.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// Each tap during play raises OnDirectionChange. The turn sound plays only once the tutorial
    /// has finished.
    /// </summary>
    void OnTap()
    {
        if (!_isEnabled)
        {
            return;
        }
        OnDirectionChange(this);
        if (_turnSound)
        {
            _sfx.Play("turn");
        }
    }
    #endregion
}
