/*
 * Keeps the coin balance in a static field and writes it to PlayerPrefs after every change.
 * LoadCoins replaces the default of 50 only when a saved value exists.
 */
using UnityEngine;

public class CoinManager : MonoBehaviour {

    public static int coins             = 50;
    public static float distanceCoinUnit = 0.25f;
    public static float zombieHitsCoinUnit = 3f;
    public static float averageSpeedCoinUnit = 1f;
    public static int menuAdReward      = 150;

     public static int coinDoubler      = 1;

    public static bool IsEnoughtCoinsToBuy (int price) {

        // A price equal to the balance still counts as affordable.
        if (price <= coins) return true;
        
        return false;

    }

    public static void Buy (int price) {

        coins -= price;
        SaveCoins();
    }

    public static void AddCoins(int coins) {

        // The parameter hides the static field of the same name, so the class name is needed to
        // reach the field.
        CoinManager.coins += coins;
        SaveCoins();
    }

    public static void LoadCoins() {

        if (PlayerPrefs.HasKey("coins")) {
            
            coins           = PlayerPrefs.GetInt("coins");
        
        }

    }

    public static void SaveCoins() {

        PlayerPrefs.SetInt("coins", coins);

    }
	
}
