/*
 * Keeps avatar ownership and the chosen avatar in PlayerPrefs, with every key prefixed by the
 * user-ID string stored under its own PlayerPrefs key, so each user has separate entries; the
 * default avatar counts as owned without any stored key.
 */
using UnityEngine;

public class AvatarManager 
{
    //preferences
    readonly string _defaultAvatar = "kurczak";
    readonly string _avatarPrefix = "avatar_taken_";
    readonly string _currentAvatar = "current_avatar";

    public string GetCurrentAvatar()
    {
        if (PlayerPrefs.HasKey(PlayerPrefs.GetString("TencentUserID")+_currentAvatar))
        {
            return PlayerPrefs.GetString(PlayerPrefs.GetString("TencentUserID") + _currentAvatar);
        }
        else
        {
            // Falls back when this user has never saved a choice.
            return _defaultAvatar;
        }
    }

    public bool SetCurrentAvatar(string avatar)
    {
        if (IsAvatarBought(avatar))
        {
            PlayerPrefs.SetString(PlayerPrefs.GetString("TencentUserID") + _currentAvatar, avatar);
            return true;
        }
        return false;
    }

    public bool IsAvatarBought(string avatar)
    {
        // Ownership is only key presence; the stored value is not read here.
        return avatar == _defaultAvatar || PlayerPrefs.HasKey(PlayerPrefs.GetString("TencentUserID") + _avatarPrefix + avatar);
    }

    public void BuyAvatar(string avatar)
    {
        PlayerPrefs.SetInt(PlayerPrefs.GetString("TencentUserID") + _avatarPrefix + avatar, 1);
    }

    public void UnlockAvatar(string avatar)
    {
        PlayerPrefs.SetInt(PlayerPrefs.GetString("TencentUserID") + _avatarPrefix + avatar, 1);
    }
}
