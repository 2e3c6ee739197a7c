/*
 * Drives the end-of-round result panel. Static events from the popup, continue and end-game
 * screens call Show. Show resets the counters, plays either the highscore or the best-score
 * variant, spawns a stripped copy of the player avatar, slides it into place and raises
 * OnResultShow. Score events then update the counters. MagnetoScript.OnPreStart slides the copy
 * out, destroys it and updates the new-item logo. A flag set by the new-highscore event is read
 * and cleared by the next Show, so that event has to arrive before Show does. The same component
 * also toggles the settings and share panels and handles logout.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class ResultScript : MonoBehaviour
{

    /// <summary>
    /// Parameterless callback type for the three static panel events below; each starts as an empty
    /// delegate, so it can be invoked with no subscribers and no null check.
    /// </summary>
    public delegate void ResultPanelHandler();
    public static ResultPanelHandler OnResultShow = delegate { };
    public static ResultPanelHandler OnSkipShow = delegate { };
    public static ResultPanelHandler OnScoreSet = delegate { };

    [SerializeField]
    private GameObject _light;

    [SerializeField]
    private Text _rolledItems;

    [SerializeField]
    private Text _bestScore;

    [SerializeField]
    private GameObject _bestScoreSprite;

    [SerializeField]
    private GameObject _highScoreSprite;

    [SerializeField]
    private ParticleSystem _confetti;

    [SerializeField]
    private GameObject _spriteRendererBackground;

    [SerializeField]
    private Transform _avatarResultContainer;
    [SerializeField]
    private GameObject _avatar;
    [SerializeField]
    private GameObject _newLogo;

    [SerializeField]
    private GameObject _settingsPanle;

    [SerializeField]
    private GameObject _sharePanle;
    [SerializeField]
    private GameObject _settingPanle;
    [SerializeField]
    private GameObject _outButton;
    [SerializeField]
    private GameObject _shareButton;

    [SerializeField]
    private GameObject _shareTimeing;
    [SerializeField]
    private GameObject _shareTimeing_1;

    private Animator _animator;
    private GameObject _avatarCopy;

    private bool _dontCopyAvatar;
    private bool _highscore;

    [SerializeField]
    private Canvas _canvas;

    /// <summary>
    /// Static handle to the most recently awakened instance, assigned in Awake.
    /// </summary>
    public static ResultScript rs;

    public MagnetoScript _magneto;

    /// <summary>
    /// Open or closed state of the settings and share panels, 0 for closed and 1 for open; they are
    /// static, so they persist across scene loads.
    /// </summary>
    public static int settingNum;
    public static int shareNum;

    public GameObject _coins;

    public GameObject _prize;

    public Animator _mainPanel;

    public static bool splash = false;

    private void Awake()
    {
        rs = this;
        // The static toggles survive a scene reload, so they are cleared here; otherwise the first
        // click after a reload could close a panel instead of opening it.
        settingNum = shareNum = 0;
        _canvas.worldCamera = Camera.main;
        _animator = GetComponent<Animator>();
        // Show is reached from three separate events, and every subscription here is to a static
        // event, so each one must be mirrored in OnDestroy.
        PopupScript.OnPopupClosed += Show;
        SmallContinueScript.OnGameContinueSkipped += Show;
        MagnetTableScript.OnScore += SetScore;
        MagnetTableScript.OnScored += SetScored;
        MagnetoScript.OnPreStart += HideSpriteCanvas;
        PrizePanelAvatar.OnSelectedNewAvatar += DontCopyAvatar;
        HudScript.NewHighScore += HighScore;
        EndGameScript.OnNoAdAndCoins += Show;
    }

    private void Start()
    {
        // Visitor accounts get no share or logout button, and the settings panel moves down 170
        // units in local space to take up the space.
        if (UserInfo.vcoter == "visitor")
        {
            _shareButton.SetActive(false);
            _outButton.SetActive(false);
            _settingPanle.transform.localPosition = new Vector3(_settingPanle.transform.localPosition.x,
                                                                _settingPanle.transform.localPosition.y - 170f,
                                                                _settingPanle.transform.localPosition.z);
        }
        ShowTimeingBg(PlayerPrefs.GetString("LoginTai"));//分享专用
    }

    /// <summary>
    /// Removes everything Awake added; static events outlive this object, and a leftover handler
    /// would run against a destroyed component on the next event.
    /// </summary>
    private void OnDestroy()
    {
        PopupScript.OnPopupClosed -= Show;
        SmallContinueScript.OnGameContinueSkipped -= Show;
        MagnetTableScript.OnScore -= SetScore;
        MagnetTableScript.OnScored -= SetScored;
        MagnetoScript.OnPreStart -= HideSpriteCanvas;
        PrizePanelAvatar.OnSelectedNewAvatar -= DontCopyAvatar;
        HudScript.NewHighScore -= HighScore;
        EndGameScript.OnNoAdAndCoins -= Show;
    }

    public void SetWorldCamera()
    {
        _canvas.renderMode = RenderMode.WorldSpace;
    }

    public void SetOverlayCamera()
    {
        _canvas.renderMode = RenderMode.ScreenSpaceOverlay;
    }

    public void HideSpriteCanvas(MagnetoScript magneto)
    {
        // Unity's overloaded bool test is false both before the first Show and after FadeOutAvatar
        // has destroyed the copy, so a repeated OnPreStart does nothing.
        if (_avatarCopy)
        {
            _spriteRendererBackground.GetComponent<Animator>().SetTrigger("Hide");
            StartCoroutine(FadeOutAvatar());
        }
    }

    public void DontCopyAvatar(string avatarName)
    {
        _dontCopyAvatar = true;
        Debug.Log("Niby nowy " + avatarName);
    }

    private void HighScore()
    {
        _highscore = true;
    }

    public void StopParticles()
    {
        // After the confetti stops, the banner is initialised, and ShowInter is called only while
        // Prepared equals "1"; clearing it afterwards keeps the call from repeating until the
        // plugin sets the flag again.
        _confetti.Stop();
        Plugin_Miririo.Instance.InitBanner();
        if (Plugin_Miririo.Prepared == "1")
        {
            Plugin_Miririo.Instance.ShowInter();
            Plugin_Miririo.Prepared = string.Empty;
        }
    }
    public void Show()
    {
        SetWorldCamera();
        SFXControllerScript.Instance.EnableHighPass();

        _light.SetActive(true);

        // _highscore was set by the NewHighScore event before this call; the highscore branch
        // consumes it, so the next result starts as a normal one.
        if (!_highscore)
        {
            _bestScore.gameObject.SetActive(true);
            _bestScore.text = "0";
            _bestScoreSprite.gameObject.SetActive(true);
            _highScoreSprite.gameObject.SetActive(false);
        }
        else
        {
            _bestScore.gameObject.SetActive(false);
            _bestScoreSprite.gameObject.SetActive(false);
            _highScoreSprite.gameObject.SetActive(true);
            _confetti.Play();
            SFXControllerScript.Instance.Play("highScore");
            _highscore = false;
        }

        _rolledItems.text = "0";

        _animator.SetTrigger("show");

        _spriteRendererBackground.SetActive(true);
        _spriteRendererBackground.GetComponent<Animator>().SetTrigger("Show");

        // The copy is stripped of its MagnetTableScript and has RemoveAvatar called before it is
        // parented under the result container.
        _avatarCopy = Instantiate(_avatar, Vector3.zero, Quaternion.identity) as GameObject;
        Destroy(_avatarCopy.GetComponent<MagnetTableScript>());
        _avatarCopy.GetComponent<CharacterMagnetoReplace>().RemoveAvatar();


        _avatarCopy.transform.SetParent(_avatarResultContainer);
        // Starts 20 units below its resting place; FadeInAvatar then lerps it up to local zero.
        _avatarCopy.transform.localPosition = new Vector3(0, -20, 0);
        // Higher scores shrink the copy logarithmically, reducing the scale by 0.4 * ln(score) /
        // ln(5000): a score of 25 reduces it by about 0.15, leaving 85% size, and a score of 5000
        // reduces it by 0.4, leaving 60%. The guard skips scores 0 and 1, where the log is minus
        // infinity or zero.
        if (GameStateSingleton.Instance.CurrentScore > 1)
        {
            _avatarCopy.transform.localScale -= _avatarCopy.transform.localScale * (Mathf.Log(GameStateSingleton.Instance.CurrentScore) / Mathf.Log(5000) * 0.4f);
        }


        _avatarCopy.transform.localRotation = Quaternion.LookRotation(Camera.main.transform.position);

        StartCoroutine(FadeInAvatar());
        SFXControllerScript.Instance.Play("slideUp");

        // Particle effects carried over from the avatar prefab are stopped on the copy.
        if (_avatarCopy.GetComponentInChildren<ParticleSystem>())
        {
            _avatarCopy.GetComponentInChildren<ParticleSystem>().Stop();
        }

        OnResultShow();
        AdScript.ifLoad = true;

    }

    /// <summary>
    /// Each frame moves the copy 10 * deltaTime of its remaining distance toward local zero and
    /// stops once it is within 0.1. At 60 fps that is about a sixth of the distance per frame, so
    /// starting 20 units below, it settles in roughly 30 frames.
    /// </summary>
    private IEnumerator FadeInAvatar()
    {
        bool isOnPlace = false;

        while (!isOnPlace)
        {

            _avatarCopy.transform.localPosition = Vector3.Lerp(_avatarCopy.transform.localPosition, Vector3.zero, Time.deltaTime * 10f);

            if (Vector3.Distance(_avatarCopy.transform.localPosition, Vector3.zero) < 0.1f)
            {
                isOnPlace = true;
            }
            else
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Slides the copy toward y = -10 in the same way. Destroying the copy, hiding the background
    /// and updating the new-item logo all wait until the slide has finished.
    /// </summary>
    private IEnumerator FadeOutAvatar()
    {
        bool isOnPlace = false;

        while (!isOnPlace)
        {

            _avatarCopy.transform.localPosition = Vector3.Lerp(_avatarCopy.transform.localPosition, new Vector3(0, -10, 0), Time.deltaTime * 10f);

            if (Vector3.Distance(_avatarCopy.transform.localPosition, new Vector3(0, -10, 0)) < 0.1f)
            {
                isOnPlace = true;
            }
            else
            {
                yield return null;
            }
        }

        Destroy(_avatarCopy);
        _spriteRendererBackground.SetActive(false);
        New_Show();
    }

    /// <summary>
    /// Shows the panel without the avatar copy, the counter reset or the highscore handling, and
    /// raises OnSkipShow instead of OnResultShow.
    /// </summary>
    public void Skip()
    {
        _light.SetActive(true);
        _animator.SetTrigger("show");

        _spriteRendererBackground.SetActive(true);

        OnSkipShow();
    }

    /// <summary>
    /// The best score shown is read from GameStateSingleton rather than from the score argument,
    /// and a counting sound plays on every call.
    /// </summary>
    public void SetScore(int counter, int score)
    {
        _bestScore.text = GameStateSingleton.Instance.BestScore.ToString();
        SFXControllerScript.Instance.Play("scoreCounter");

        _rolledItems.text = counter.ToString();
    }

    /// <summary>
    /// Like SetScore but silent, and it fires the show trigger again.
    /// </summary>
    private void SetScored(int counter, int score)
    {
        _bestScore.text = GameStateSingleton.Instance.BestScore.ToString();
        _rolledItems.text = counter.ToString();
        _animator.SetTrigger("show");
    }

    /// <summary>
    /// Reads and clears the static ifNew flag, so the new logo appears for only one result after
    /// the flag is set.
    /// </summary>
    private void New_Show()
    {
        if (MagnetTableScript.ifNew == true)
        {
            _newLogo.gameObject.SetActive(true);
            MagnetTableScript.ifNew = false;
        }
        else
        {
            _newLogo.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Toggles the settings panel through its CanvasGroup alpha, raycast blocking and interactivity
    /// while leaving the object active; settingNum records which state was applied.
    /// </summary>
    public void Setting()
    {
        if (settingNum == 0)
        {
            _settingsPanle.gameObject.GetComponent<CanvasGroup>().alpha = 1;
            _settingsPanle.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
            _settingsPanle.gameObject.GetComponent<CanvasGroup>().interactable = true;
            settingNum = 1;
        }
        else
        {
            _settingsPanle.gameObject.GetComponent<CanvasGroup>().alpha = 0;
            _settingsPanle.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
            _settingsPanle.gameObject.GetComponent<CanvasGroup>().interactable = false;
            settingNum = 0;
        }
    }

    /// <summary>
    /// The same toggle for the share panel, tracked by shareNum.
    /// </summary>
    public void Shareing()
    {
        if (shareNum == 0)
        {
            _sharePanle.gameObject.GetComponent<CanvasGroup>().alpha = 1;
            _sharePanle.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
            _sharePanle.gameObject.GetComponent<CanvasGroup>().interactable = true;
            shareNum = 1;
        }
        else
        {
            _sharePanle.gameObject.GetComponent<CanvasGroup>().alpha = 0;
            _sharePanle.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
            _sharePanle.gameObject.GetComponent<CanvasGroup>().interactable = false;
            shareNum = 0;
        }
    }

    /// <summary>
    /// Exactly one of the two share-timing objects ends up active: _shareTimeing_1 when
    /// loginPlatform matches the checked value, _shareTimeing for any other value.
    /// </summary>
    public void ShowTimeingBg(string loginPlatform)
    {
        if (loginPlatform == "qq")
        {
            _shareTimeing.SetActive(false);
            _shareTimeing_1.SetActive(true);
        }
        else
        {
            _shareTimeing.SetActive(true);
            _shareTimeing_1.SetActive(false);
        }
    }

    /// <summary>
    /// Clears UserInfo.vcoter, sets the static splash flag that survives the reload, calls the
    /// plugin's logout and loads scene index 0 asynchronously.
    /// </summary>
    public void LoginOut()
    {
        UserInfo.vcoter = string.Empty;
        splash = true;
        Plugin_Miririo.Instance.TencentLoginOut();
        Application.LoadLevelAsync(0);
    }
}
