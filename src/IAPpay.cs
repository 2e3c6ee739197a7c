/*
 * Keeps the most recently awoken instance in iPay; GetCharacter runs CharacterActivation.CA.Buy,
 * and Not sets the static NotDo flag.
 */
using UnityEngine;

public class IAPpay : MonoBehaviour {

    public static IAPpay iPay;
    public static bool NotDo;

    private void Awake()
    {
        iPay = this;
    }

    public void GetCharacter()
    {
        CharacterActivation.CA.Buy();
    }

    public void Not()
    {
        NotDo = true;
    }
}
