/*
 * Buys the character shown by CharacterActivation: a price carrying the coin prefix is paid from
 * GameStateSingleton's coin total, and any other price goes to Plugin_Miririo's purchase.
 */
using UnityEngine;

public class PurchaserScript : MonoBehaviour {

    private const string CoinPricePrefix = "金币*";

    public void Buy()
    {
        if (CharacterActivation._pricetext.StartsWith(CoinPricePrefix))
        {
            // For example, the prefix followed by 120 parses to 120; any text after the prefix
            // that is not an integer makes int.Parse throw.
            int price = int.Parse(CharacterActivation._pricetext.Substring(CoinPricePrefix.Length));
            // With too few coins nothing is deducted and no purchase is made.
            if (GameStateSingleton.Instance.TotalCoins >= price)
            {
                GameStateSingleton.Instance.TotalCoins -= price;
                CharacterActivation.CA.Buy();
            }
        }
        else
        {
            Plugin_Miririo.Instance.Buy("魔 法 球", true);
        }
    }
}
