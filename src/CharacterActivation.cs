/*
 * Runs the avatar selection screen. At startup it tints each child avatar grayscale or colored
 * according to whether it is owned. Each time a child avatar reports itself as centered, it shows
 * that avatar's name and price and switches between the buy and select buttons. A tap on the
 * centered avatar buys it if the buy button is showing and otherwise plays it: the avatar is
 * recorded as current, OnPlayAvatar subscribers are notified, and a vignette zooms in before the
 * gameplay scene loads. Purchase state lives in GameStateSingleton, and the centered avatar is
 * held in a static field that CheckSelectedAvatar must set before Buy, Play or a tap can act on
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CharacterActivation : MonoBehaviour {

    /// <summary>
    /// Static handle to the instance, assigned in Awake, so other scripts can reach this component
    /// without a reference.
    /// </summary>
    public static CharacterActivation CA;

	[SerializeField] private Shader _coloredShader;
	[SerializeField] private SelectorScript _selector;
    [SerializeField] private AvatarData _avatar;
    [SerializeField] private Shader _grayscaleShader;
    [SerializeField] private Text _name;
    [SerializeField] private Text _price;
    [SerializeField] private PurchaserScript _purchaser;
    

    public Button BuyButton;
    public Button SelectButton;
    public Animator Roseta;
    public RectTransform LoaderVigniete;

    /// <summary>
    /// Copies of the last label text written by CheckSelectedAvatar, kept static so they can be
    /// read without a reference to this component.
    /// </summary>
    public static string _pricetext;
    public static string _nametext;

    /// <summary>
    /// Null until the first CheckSelectedAvatar call, so Buy, Buy(string), Play and CheckTap can
    /// use it only after some avatar has been centered.
    /// </summary>
    public static Transform _currentSelectedAvatar;
    public Transform CurrentSelectedAvatar
    {
        get { return _currentSelectedAvatar; }
    }

    public delegate void PlayAvatar();
    /// <summary>
    /// Starts as an empty delegate so that invoking it in Play does not throw when nothing has
    /// subscribed.
    /// </summary>
    public static PlayAvatar OnPlayAvatar = delegate () { };

    /// <summary>
    /// Child transform names are the keys for ownership. An unowned child with a main texture turns
    /// grayscale, and an unowned child without one gets the colored shader. The owned current
    /// avatar gets the selector attached and keeps its material. Every other owned child gets the
    /// colored shader.
    /// </summary>
    private void Awake()
    {
        CA = this;
        // Subscribing here and unsubscribing in OnDestroy keeps the static event from holding on
        // to a destroyed instance.
        TapAvatarScript.OnTapAvatar += CheckTap;
        for (int i = 0; i < transform.childCount; i++)
        {
            if (!GameStateSingleton.Instance.IsAvatarBought(transform.GetChild(i).transform.name))
            {
                if (transform.GetChild(i).GetComponent<MeshRenderer>().material.mainTexture)
                    SetGrayscaleAvatar(transform.GetChild(i).GetComponent<MeshRenderer>());
                else
                    SetColoredAvatar(transform.GetChild(i).GetComponent<MeshRenderer>());
            }
            else if (GameStateSingleton.Instance.GetCurrentAvatar() == transform.GetChild(i).transform.name)
                SetSelectedAvatar(transform.GetChild(i));
            else
                SetColoredAvatar(transform.GetChild(i).GetComponent<MeshRenderer>());
        }
    }

    private void OnDestroy()
    {
        TapAvatarScript.OnTapAvatar -= CheckTap;
    }

    /// <summary>
    /// Only a tap on the avatar that is already centered does anything; taps on other avatars are
    /// ignored. The buy button's visibility, set from ownership by CheckSelectedAvatar, decides
    /// between buying through _purchaser and playing.
    /// </summary>
    private void CheckTap(Transform avatar)
    {
        if (_currentSelectedAvatar == avatar)
        {
            if(BuyButton.gameObject.activeSelf)
                _purchaser.Buy();
            else
                Play();
        }
    }

	/// <summary>
	/// Called by CharacterAvatar each time an avatar enters the center range. The display key comes
	/// from _avatar's lookup of the transform name. A null result, or a key with no matching case,
	/// leaves the labels showing the previous avatar's text. The buttons are switched by ownership
	/// either way.
	/// </summary>
	public void CheckSelectedAvatar(Transform avatar)
	{
		_currentSelectedAvatar = avatar;

        string avatarName = _avatar.GetAvatarName(avatar.name);

        if (avatarName != null)
        {
            // Most cases write both labels and mirror them into the static copies.
            switch (avatarName)
            {
                case "sun":
                    _name.text = "太 阳";
                    _price.text = "金币*200";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "apple":
                    _name.text = "苹 果 球";
                    _price.text = "金币*100";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "orange":
                    _name.text = "甜 橙 球";
                    _price.text = "金币*100";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "strawberry":
                    _name.text = "草 莓 球";
                    _price.text = "金币*100";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "tomato":
                    _name.text = "番 茄 球";
                    _price.text = "金币*100";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "fox":
                    _name.text = "狐 狸 球";
                    _price.text = "金币*500";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "ladybug":
                    _name.text = "瓢 虫 球";
                    _price.text = "金币*100";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "lion":
                    _name.text = "酷 狮 球";
                    _price.text = "金币*200";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "seal":
                    _name.text = "海 豹 球";
                    _price.text = "金币*500";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "pig":
                    _name.text = "猪 猪 球";
                    _price.text = "金币*100";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "mouse":
                    _name.text = "老 鼠 球";
                    _price.text = "金币*1000";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "tiger":
                    _name.text = "萌 虎 球";
                    _price.text = "金币*200";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "bear":
                    _name.text = "熊 熊 球";
                    _price.text = "金币*100";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "monkey":
                    _name.text = "猴 子 球";
                    _price.text = "金币*200";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "koala":
                    _name.text = "考 拉 球";
                    _price.text = "金币*100";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "puppy":
                    _name.text = "狗 狗 球";
                    _price.text = "金币*100";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "kitten":
                    _name.text = "猫 猫 球";
                    _price.text = "金币*500";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "panda":
                    _name.text = "熊 猫 球";
                    _price.text = "金币*200";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "unicorn":
                    _name.text = "独 角 兽 球";
                    _price.text = "金币*1000";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "chicken":
                    _name.text = "帅 鸡 球";
                    break;
                case "pitchy":
                    _name.text = "棒 球";
                    _price.text = "金币*200";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "tenny":
                    _name.text = "网 球";
                    _price.text = "金币*200";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "volly":
                    _name.text = "排 球";
                    _price.text = "金币*200";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "footy":
                    _name.text = "足 球";
                    _price.text = "金币*200";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "snooky":
                    _name.text = "台 球";
                    _price.text = "金币*200";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "bowly":
                    _name.text = "保 龄 球";
                    _price.text = "金币*200";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "spaldy":
                    _name.text = "篮 球";
                    _price.text = "金币*200";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "rock":
                    _name.text = "巨 石";
                    _price.text = "金币*200";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "earth":
                    _name.text = "地 球";
                    _price.text = "金币*500";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "nut":
                    _name.text = "坚 果";
                    _price.text = "金币*200";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "raspberry":
                    _name.text = "木 莓 球";
                    _price.text = "金币*100";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "blueberry":
                    _name.text = "蓝 莓 球";
                    _price.text = "金币*100";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "praline":
                    _name.text = "糖 仁 球";
                    _price.text = "金币*500";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "bomb":
                    _name.text = "炸 弹 球";
                    _price.text = "金币*200";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "magic ball":
                    _name.text = "魔 法 球";
                    _price.text = "￥6.00";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "disco":
                    _name.text = "舞 会 球";
                    _price.text = "金币*200";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "watermelon":
                    _name.text = "西 瓜 球";
                    _price.text = "金币*100";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "mango":
                    _name.text = "芒 果 球";
                    _price.text = "金币*100";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
                case "lemon":
                    _name.text = "柠 檬 球";
                    _price.text = "金币*100";
                    _nametext = _name.text;
                    _pricetext = _price.text;
                    break;
            }
        }

        // This keeps the buy and select buttons mutually exclusive, which CheckTap relies on to
        // tell owned avatars from unowned ones.
        if (GameStateSingleton.Instance.IsAvatarBought(_currentSelectedAvatar.name))
        {
            BuyButton.gameObject.SetActive(false);
            SelectButton.gameObject.SetActive(true);
        }
        else
        {
            BuyButton.gameObject.SetActive(true);
            SelectButton.gameObject.SetActive(false);
        }
	}

    /// <summary>
    /// Records the purchase of the centered avatar, then finds the matching child by reference and
    /// gives it the colored shader.
    /// </summary>
    public void Buy()
    {
        GameStateSingleton.Instance.BuyAvatar(_currentSelectedAvatar.name);
        BuyButton.gameObject.SetActive(false);
        SelectButton.gameObject.SetActive(true);

        foreach (Transform item in transform)
        {
            if (item == _currentSelectedAvatar)
            {
                SetColoredAvatar(item.GetComponent<MeshRenderer>());
            }
        }
    }

    /// <summary>
    /// Handles a purchase identified by name rather than by the centered avatar. The buttons change
    /// only when that name belongs to the centered avatar, and every child with that name is
    /// recolored. Ownership is not written to GameStateSingleton here.
    /// </summary>
    public void Buy(string avatarName)
    {
        if (_currentSelectedAvatar.name == avatarName)
        {
            BuyButton.gameObject.SetActive(false);
            SelectButton.gameObject.SetActive(true);
        }

        foreach (Transform item in transform)
        {
            if (item.name == avatarName)
            {
                SetColoredAvatar(item.GetComponent<MeshRenderer>());
            }
        }
    }

    /// <summary>
    /// Recolors each child whose name matches, leaving the buttons and ownership untouched.
    /// </summary>
    public void restoreALL(string avatarName)
    {
        foreach (Transform item in transform)
        {
            if (item.name.Equals(avatarName))
            {
                SetColoredAvatar(item.GetComponent<MeshRenderer>());
            }
        }
    }

    public void Back()
    {
        SFXControllerScript.Instance.Play("play");
        // A wait of 0 starts the zoom right away, so the gameplay scene loads as soon as the
        // vignette has grown.
        StartCoroutine(ShowLoaderVigniete(0));
        Plugin_Miririo.Instance.InitBanner();
    }

	/// <summary>
	/// The selector moves and the avatar is saved as current before OnPlayAvatar fires, which lets
	/// the centered CharacterAvatar start its turn. Both buttons are then hidden so nothing more
	/// can be pressed during the one-second wait before the vignette zoom.
	/// </summary>
	public void Play()
	{
		SetSelectedAvatar(_currentSelectedAvatar);

        GameStateSingleton.Instance.SetCurrentAvatar(_currentSelectedAvatar.name);
        OnPlayAvatar();
        Roseta.SetTrigger("Play");
        BuyButton.gameObject.SetActive(false);
        SelectButton.gameObject.SetActive(false);
        StartCoroutine(ShowLoaderVigniete(1));
        SFXControllerScript.Instance.Play("select");
        Plugin_Miririo.Instance.InitBanner();
	}

	/// <summary>
	/// Builds a new material from the renderer's current one and swaps only the shader, so textures
	/// and other properties carry over into the copy assigned back.
	/// </summary>
	private void SetColoredAvatar(MeshRenderer renderer)
	{
		Material mat = new Material(renderer.material);
		mat.shader = _coloredShader;
		renderer.material = mat;
	}

    /// <summary>
    /// Same copy-and-swap as SetColoredAvatar, but with the grayscale shader.
    /// </summary>
    private void SetGrayscaleAvatar(MeshRenderer renderer)
    {
        Material mat = new Material(renderer.material);
        mat.shader = _grayscaleShader;
        renderer.material = mat;
    }

	private void SetSelectedAvatar(Transform avatar)
	{
		_selector.AttachTo(avatar);
	}

    /// <summary>
    /// Waits waitForLoad seconds, then grows the vignette a little each frame and loads the
    /// gameplay scene once it is large enough.
    /// </summary>
    private IEnumerator ShowLoaderVigniete(int waitForLoad)
    {
        yield return new WaitForSeconds(waitForLoad);

        // Lerp toward 2 only approaches 2 and never reaches it, so the loop stops at 1.9. For
        // example, starting from 0 at 60 fps, t is about 0.067, so each frame leaves about 0.933
        // of the gap. The gap falls from 2 to 0.1 in about 44 frames, roughly 0.7 seconds.
        while (LoaderVigniete.localScale.x < 1.9f)
        {
            LoaderVigniete.localScale = Vector3.Lerp(LoaderVigniete.localScale, Vector3.one*2, Time.deltaTime*4.0f);
            yield return null;
        }

        SceneManager.LoadScene("gameplay");
    }
}
