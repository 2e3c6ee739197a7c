/*
 * Runs a prize machine panel that spends coins to hand out a random avatar. InitAnimation
 * activates the panel, randomizes the ball color, shows the coin total and raises
 * OnInitPrizeHandler. TurnOnMachine charges _costOfMachine once, until Skip clears _alreadyUsed.
 * SetAvatar draws a prefab name with RandomAvatar, reports a matching achievement, spawns the
 * prefab under _attachAvatar, shows its display name, and unlocks and selects it. Skip, also
 * reached through PlayWithNewAvatar, closes the gift popup, hides both animators and destroys the
 * spawned avatar.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PrizePanelAvatar : MonoBehaviour 
{
    public delegate void PrizeHandler(string newAvatar);
    public delegate void InitPrizeHandler();

    /// <summary>
    /// Both events start as empty delegates, so raising them needs no null check.
    /// </summary>
    public static PrizeHandler OnSelectedNewAvatar = delegate {};
    public static InitPrizeHandler OnInitPrizeHandler = delegate {};

    [SerializeField]
    private Text _coins;

    [SerializeField]
    private Text _avatarName;

    [SerializeField]
    private Animator _animator;

    [SerializeField]
    private Animator _animator_Camera;

    [SerializeField]
    private PopupScript _giftPopup;

    [SerializeField]
    private Transform _attachAvatar;

    [SerializeField]
    private AvatarData _data;

    [SerializeField]
    private RandomBallColorScript _ballColor;

    /// <summary>
    /// Coins taken per machine use; this is compared against GameStateSingleton.Instance.TotalCoins
    /// before spending.
    /// </summary>
    [SerializeField]
    private int _costOfMachine = 100;

    [SerializeField]
    private GameObject _maszynaSpriteRendererContainer;

    /// <summary>
    /// Holds the spawned avatar instance so Skip can destroy it.
    /// </summary>
    private GameObject _avatar;

    private String _newAvatarName;
    /// <summary>
    /// Blocks a second paid spin until Skip resets it.
    /// </summary>
    private bool _alreadyUsed;

    [SerializeField]
    private Canvas _canvas;

    private void Awake()
    {
        gameObject.SetActive(false);
    }

    public void InitAnimation()
    {
        _canvas.renderMode = RenderMode.ScreenSpaceCamera;

        gameObject.SetActive(true);
        _maszynaSpriteRendererContainer.SetActive(true);
        _ballColor.RandomizeColor();

        _animator.SetTrigger("show");
        _animator_Camera.SetTrigger("show");
        _coins.text = GameStateSingleton.Instance.TotalCoins.ToString();

        // Raised after the coin text is set, so listeners find the panel already active.
        OnInitPrizeHandler();

        SFXControllerScript.Instance.Play("play");
        SFXControllerScript.Instance.EnableHighPass();
    }

    public void Skip()
    {
        SFXControllerScript.Instance.Play("play");
        // Clearing the flag lets the next opening charge for another spin.
        _alreadyUsed = false;
        _giftPopup.HideGiftPopup();
        _animator.SetTrigger("hide");
        _animator_Camera.SetTrigger("hide");
        // The null check lets Skip run when no avatar was spawned, and the reset keeps the same
        // instance from being destroyed twice.
        if (_avatar != null)
        {        
            Destroy(_avatar);
            _avatar = null;
        }
    }

    public void PlayWithNewAvatar()
    {
        this.Skip();
    }

    public void TurnOnMachine()
    {
        // Returns without charging when this opening has already paid or coins fall short: with a
        // cost of 100, 80 coins does nothing and 250 coins leaves 150.
        if (_alreadyUsed == true || _costOfMachine > GameStateSingleton.Instance.TotalCoins)
        {
            return;
        }

        GameStateSingleton.Instance.TotalCoins -= _costOfMachine;
        _coins.text = GameStateSingleton.Instance.TotalCoins.ToString();
        _alreadyUsed = true;

        // Retriggers show on both animators for the machine run, after the coin text already shows
        // the reduced total.
        _animator.SetTrigger("show");
        _animator_Camera.SetTrigger("show");
        SFXControllerScript.Instance.Play("buy");
        SFXControllerScript.Instance.Play("machine");   
    }

    public void SetAvatar()
    {
        String prefabName= RandomAvatar();

        if (prefabName == null)
        {
            return;
        }

        GCControler.Achivements avatarAchivment;
        try
        {
            // The avatar name from _data must match a member of GCControler.Achivements exactly; a
            // name with no member makes Enum.Parse throw, and the catch logs it so the avatar
            // still spawns.
            avatarAchivment = (GCControler.Achivements)System.Enum.Parse(typeof(GCControler.Achivements), _data.GetAvatarName(prefabName));
            GCControler.GCReportAchivement(avatarAchivment, 100);
        }
        catch (Exception e)
        {
            Debug.Log("no Enum entry " + e.Message);
        }
                           
        Debug.Log(prefabName);

        // Loads the prefab by name from a Characters folder under Resources and spawns it at the
        // panel position.
        _avatar = Instantiate(Resources.Load("Characters/" + prefabName), transform.position, Quaternion.identity) as GameObject;
        _avatar.transform.localScale = Vector3.one * 1.75f;
        // Setting parent this way keeps world transforms, so the 1.75 scale set above holds in
        // world space, while position and rotation are then reset to sit on _attachAvatar.
        _avatar.transform.parent = _attachAvatar;
        _avatar.transform.localPosition = Vector3.zero;
        _avatar.transform.localRotation = Quaternion.identity;
        // Copies this panel's layer so the avatar falls under the same camera culling as the
        // panel.
        _avatar.layer = gameObject.layer;

        // Maps the data name, not the prefab name, to the text shown for the avatar; a name with
        // no case leaves the previous text in place.
        switch (_data.GetAvatarName(prefabName))
        {
            case "sun":
                _avatarName.text = "太 阳";
                break; 
            case "apple":
                _avatarName.text = "苹 果 球";
                break;
            case "orange":
                _avatarName.text = "甜 橙 球";
                break;
            case "strawberry":
                _avatarName.text = "草 莓 球";
                break;
            case "tomato":
                _avatarName.text = "番 茄 球";
                break;
            case "fox":
                _avatarName.text = "狐 狸 球";
                break;
            case "ladybug":
                _avatarName.text = "瓢 虫 球";
                break;
            case "lion":
                _avatarName.text = "酷 狮 球";
                break;
            case "seal":
                _avatarName.text = "海 豹 球";
                break;
            case "pig":
                _avatarName.text = "猪 猪 球";
                break;
            case "mouse":
                _avatarName.text = "老 鼠 球";
                break;
            case "tiger":
                _avatarName.text = "萌 虎 球";
                break;
            case "bear":
                _avatarName.text = "熊 熊 球";
                break;
            case "monkey":
                _avatarName.text = "猴 子 球";
                break;
            case "koala":
                _avatarName.text = "考 拉 球";
                break;
            case "puppy":
                _avatarName.text = "狗 狗 球";
                break;
            case "kitten":
                _avatarName.text = "猫 猫 球";
                break;
            case "panda":
                _avatarName.text = "熊 猫 球";
                break;
            case "unicorn":
                _avatarName.text = "独 角 兽 球";
                break;
            case "chicken":
                _avatarName.text = "帅 鸡 球";
                break;
            case "pitchy":
                _avatarName.text = "棒 球";
                break;
            case "tenny":
                _avatarName.text = "网 球";
                break;
            case "volly":
                _avatarName.text = "排 球";
                break;
            case "footy":
                _avatarName.text = "足 球";
                break;
            case "snooky":
                _avatarName.text = "台 球";
                break;
            case "bowly":
                _avatarName.text = "保 龄 球";
                break;
            case "spaldy":
                _avatarName.text = "篮 球";
                break;
            case "rock":
                _avatarName.text = "巨 石";
                break;
            case "earth":
                _avatarName.text = "地 球";
                break;
            case "nut":
                _avatarName.text = "坚 果";
                break;
            case "raspberry":
                _avatarName.text = "木 莓 球";
                break;
            case "blueberry":
                _avatarName.text = "蓝 莓 球";
                break;
            case "praline":
                _avatarName.text = "糖 仁 球";
                break;
            case "bomb":
                _avatarName.text = "炸 弹 球";
                break;
            case "magic ball":
                _avatarName.text = "魔 法 球";
                break;
            case "disco":
                _avatarName.text = "舞 会 球";
                break;
            case "watermelon":
                _avatarName.text = "西 瓜 球";
                break;
            case "mango":
                _avatarName.text = "芒 果 球";
                break;
            case "lemon":
                _avatarName.text = "柠 檬 球";
                break;
        }

        // Unlocks the drawn prefab in the game state, then selects it.
        GameStateSingleton.Instance.UnlockAvatar(prefabName);
        GameStateSingleton.Instance.SetCurrentAvatar(prefabName);

        _newAvatarName = prefabName;
    }

    /// <summary>
    /// Draws an avatar in two steps. A roll from 0 to 19 picks a group, since Random.Range with int
    /// arguments excludes the upper bound, and a second roll picks one of that group's fixed
    /// indices in _data.Avatars. The group odds are 8 in 20 for rolls 0 to 7, 6 in 20 for 8 to 13,
    /// 4 in 20 for 14 to 17, and 1 in 20 each for 18 and 19.
    /// </summary>
    private String RandomAvatar()
    {
        int roll = UnityEngine.Random.Range(0, 20);

        if (roll >= 0 && roll <= 7)
        {
            for (int i = 0; i < _data.Avatars.Count; i++)
            {
                // The name test only decides whether the group draws at all: the first entry
                // matching any listed name triggers the pick, and the returned prefab comes from
                // the fixed index, not from that entry.
                if (_data.Avatars[i].AvatarName == "ladybug" || _data.Avatars[i].AvatarName == "pig" ||
                   _data.Avatars[i].AvatarName == "bear" || _data.Avatars[i].AvatarName == "owl" || _data.Avatars[i].AvatarName == "chocolate")
                {
                    int number = UnityEngine.Random.Range(0, 5);

                    switch (number)
                    {
                        case 0:
                            // These fixed positions require _data.Avatars to hold at least 36
                            // entries, since the highest index used is 35.
                            return _data.Avatars[3].AvatarPrefab;
                        case 1:
                            return _data.Avatars[6].AvatarPrefab;
                        case 2:
                            return _data.Avatars[1].AvatarPrefab;
                        case 3:
                            return _data.Avatars[5].AvatarPrefab;
                        case 4:
                            return _data.Avatars[22].AvatarPrefab;
                    }   
                }
            }  
        }

        if (roll >= 8 && roll <= 13)
        {
            for (int i = 0; i < _data.Avatars.Count; i++)
            {
                if (_data.Avatars[i].AvatarName == "lion" || _data.Avatars[i].AvatarName == "tiger" ||
                   _data.Avatars[i].AvatarName == "monkey" || _data.Avatars[i].AvatarName == "panda")
                {
                    int number = UnityEngine.Random.Range(0, 4);

                    switch (number)
                    {
                        case 0:
                            // Example: a roll of 10 enters this group, and a second roll of 2
                            // returns Avatars[35].
                            return _data.Avatars[4].AvatarPrefab;
                        case 1:
                            return _data.Avatars[8].AvatarPrefab;
                        case 2:
                            return _data.Avatars[35].AvatarPrefab;
                        case 3:
                            return _data.Avatars[34].AvatarPrefab;
                    }
                }
            }  
        }

        if (roll >= 14 && roll <= 17)
        {
            for (int i = 0; i < _data.Avatars.Count; i++)
            {
                if (_data.Avatars[i].AvatarName == "malina" || _data.Avatars[i].AvatarName == "seal" ||
                   _data.Avatars[i].AvatarName == "fox")
                {
                    int number = UnityEngine.Random.Range(0, 3);

                    switch (number)
                    {
                        case 0:
                            return _data.Avatars[20].AvatarPrefab;
                        case 1:
                            return _data.Avatars[7].AvatarPrefab;
                        case 2:
                            return _data.Avatars[2].AvatarPrefab;
                    }
                }
            } 
        }            

        if (roll == 18)
        {
            for (int i = 0; i < _data.Avatars.Count; i++)
            {
                if (_data.Avatars[i].AvatarName == "jagoda" || _data.Avatars[i].AvatarName == "unicorn")
                {
                    int number = UnityEngine.Random.Range(0, 2);

                    switch (number)
                    {
                        case 0:
                            return _data.Avatars[21].AvatarPrefab;
                        case 1:
                            return _data.Avatars[33].AvatarPrefab;
                    }
                }
            }  
        }

        if (roll == 19)
        { 
            for (int i = 0; i < _data.Avatars.Count; i++)
            {
                if (_data.Avatars[i].AvatarName == "sun" || _data.Avatars[i].AvatarName == "apple" ||
                   _data.Avatars[i].AvatarName == "rock" || _data.Avatars[i].AvatarName == "bomb" || _data.Avatars[i].AvatarName == "disco")
                {
                    int number = UnityEngine.Random.Range(0, 5);

                    switch (number)
                    {
                        case 0:
                            return _data.Avatars[17].AvatarPrefab;
                        case 1:
                            return _data.Avatars[26].AvatarPrefab;
                        case 2:
                            return _data.Avatars[16].AvatarPrefab;
                        case 3:
                            return _data.Avatars[23].AvatarPrefab;
                        case 4:
                            return _data.Avatars[25].AvatarPrefab;
                    }
                }
            }  
        } 
       
        // Reached only when the rolled group finds none of its listed names in _data.Avatars.
        return string.Empty; 
    }   
}
