/*
 * Sets up the game on Awake: it keeps its object alive across scene loads once, then loads saved
 * game data and coins. On a run where the "isFirstStart" key is missing, it copies values from
 * older PlayerPrefs keys and an older binary upgrade file into the current GameData and
 * CoinManager setters, which save them under the new keys. Loading runs before this migration, so
 * migrated values overwrite anything just loaded. After that it may grant a starting balance and
 * caps the frame rate. PlayGame builds the scene name from the current level and section.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class GameController : MonoBehaviour {

    private  static bool created                     = false;
    public static bool isLevelUp;

	void Awake () {
        
        // The static flag makes only the first instance call DontDestroyOnLoad; the loading below
        // still runs on every Awake.
        if (!created){

            DontDestroyOnLoad(this.gameObject);
            created = true;
        }

        GameData.LoadGameData();
        CoinManager.LoadCoins();
        
        #region Old Game Saves
        if (!PlayerPrefs.HasKey("isFirstStart")) {

            // Writing the key at once marks the migration as done, so later launches skip this
            // whole block.
            PlayerPrefsX.SetBool("isFirstStart", false);

            //Level Data
            if (PlayerPrefs.HasKey("actualLevel")) {
                
                GameData.SetActualLevelId(PlayerPrefs.GetInt("actualLevel"));
            }

            if (PlayerPrefs.HasKey("actualSection")) {
               
                GameData.SetActualSectionId(PlayerPrefs.GetInt("actualSection"));
            }

            if (PlayerPrefs.HasKey("actualCarIndex")) {

                GameData.SetActualCarIndex(PlayerPrefs.GetInt("actualCarIndex"));
            }

            //Coins
            if (PlayerPrefs.HasKey("playerMoney")) {

                CoinManager.coins = PlayerPrefs.GetInt("playerMoney");
                CoinManager.SaveCoins();
            }


            //Tutorial
            if (PlayerPrefs.HasKey("turboTutorial")) {

                // Any saved value under "turboTutorial", whatever it is, switches the turbo
                // tutorial off.
                PlayerPrefsX.SetBool("showTurboTutorial", false);
            }
            
            if (PlayerPrefs.HasKey("gameFinished")) {

                GameData.SetIfGameIsFinished(PlayerPrefsX.GetBool("gameFinished"));
            }

            if (PlayerPrefs.HasKey("tutorialStep3")) {
                
                GameData.SetShowTutorial(false);
            }

            if (PlayerPrefs.HasKey("showIntro")) {

                GameData.SetIntro(PlayerPrefsX.GetBool("showIntro"));
            }

            // A finished game, whether read from the old key or already loaded, turns the outro
            // off.
            if (GameData.IsGameFinished()) {

                GameData.SetOutro(false);
            }


            //Upgrade Data
            if (File.Exists(Application.persistentDataPath + "/unlockedUpdates.data")) {
                    
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                // The binder resolves two type names only and throws SerializationException for
                // any other, so a file holding other types fails to load instead of creating them.
                binaryFormatter.Binder          = new UnlockedUpdateLevelsBinder();
                using FileStream file           = File.Open(Application.persistentDataPath + "/unlockedUpdates.data", FileMode.Open);

                UnlockedUpdateLevels unlockedUpdateLevels = binaryFormatter.Deserialize(file) as UnlockedUpdateLevels;

                // Car indices 0 to 3 take the four stored arrays in this fixed order, which
                // differs from the field order in UnlockedUpdateLevels.
                GameData.SetUpgradeLevels(0, unlockedUpdateLevels.miniCooper);
                GameData.SetUpgradeLevels(1, unlockedUpdateLevels.dodge);
                GameData.SetUpgradeLevels(2, unlockedUpdateLevels.porshce);
                GameData.SetUpgradeLevels(3, unlockedUpdateLevels.mercedes);
            }


        }
        #endregion

        //Initial Coin Bonus
        if (GameData.showTutorial && CoinManager.coins == 0) {

            // If the tutorial is still pending and there are no coins, the balance is set to 50
            // and every car's upgrades are reset to zero.
            CoinManager.coins               = 50;
            GameData.ResetUpdateLevels();

        }

        Application.targetFrameRate         = 30;
     
	}

    public static void PlayGame() {

        // Example: level 2, section 3 gives "lvl_2_3".
        string lvlName                      = "lvl_" + GameData.GetActualLevelId() + "_" + GameData.GetActualSectionId();

        SceneController.LoadScene(lvlName, SceneController.LoadingScene.MenuToGame);

    }

    //Only the old save types may be read back
    private sealed class UnlockedUpdateLevelsBinder : SerializationBinder {

        public override System.Type BindToType(string assemblyName, string typeName) {

            if (typeName == typeof(UnlockedUpdateLevels).FullName) return typeof(UnlockedUpdateLevels);
            if (typeName == typeof(int[]).FullName) return typeof(int[]);

            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }
}
