/*
 * Saves the given string to PlayerPrefs under the key LoginTai.
 */
using UnityEngine;

public class UserInfo : MonoBehaviour {
    public static string vcoter = "visitor";
    public void LoginTai(string s)
    {
        PlayerPrefs.SetString("LoginTai",s);
    }
}
