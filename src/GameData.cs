/*
 * Static store for game progress, settings, best results and per-car upgrades. Each setter updates
 * its field and writes it to PlayerPrefs at once. LoadGameData reads every key back, and a field
 * keeps its default when its key is missing. Upgrades join four tables by car and slot:
 * updateLevels holds the current level, maxUpdateLevels the cap, updatePrices the cost at each
 * level and updateData the values for each level. No index is checked, so callers must pass car,
 * slot, stage and section numbers in range.
 */
using UnityEngine;

public class GameData {

    #region Intro & Outro
    private static bool showIntro               = true;
    private static bool isGameFinished;
    private static bool showOutro;
    #endregion

    #region Cars & Updates

    public enum CarUpgrades {
        Turbo, Wheel, Armor, Gun, Fuel, Weight, Engine, Transmission
    }

    /// <summary>
    /// Car 0 starts unlocked. LoadUnlockedCars replaces the whole array with the saved one, so
    /// after a load the saved data decides the length.
    /// </summary>
    private static bool[] unlockedCars          = new bool[4] { true, false, false, false };

    #endregion
    #region Sound

    private static bool isSoundsEnabled         = true;
    private static bool isMusicEnabled          = true;

    #endregion
    #region Level Data

    /// <summary>
    /// Level and section start at 1, which matches the one-based index formula used for best
    /// results.
    /// </summary>
    private static int actualSectionId          = 1;
    private static int actualLevelId            = 1;

    /// <summary>
    /// One row per stage with three section lengths each. GetStageDistance sums a row and
    /// GetSectionDistance reads one entry, both with zero-based indices.
    /// </summary>
    private static float[][] sectionDistances   = {
        new float[3] { 448.1f, 617.08f, 813.1f },
        new float[3] { 456.8f, 681.2599f, 922.5f },
        new float[3] { 515.1f, 728.57f, 947.89f },
        new float[3] { 585.81f, 843.7f, 1188.9f }
    };

    #endregion
    #region Car Data

    private static int actualCarIndex           = 0;

    #endregion
    #region Tutorial

    public static bool showTutorial             = true;

    #endregion
    #region Achievements

    /// <summary>
    /// Holds three values per level and section (distance, average speed, zombies hit) for twelve
    /// pairs in all; the index formula in the getters below sets this layout.
    /// </summary>
    private static float[] bestResults          = new float[36];

    #endregion
    #region Updates

    /// <summary>
    /// Current level of each of the eight upgrade slots for each of four cars; every level starts
    /// at 0.
    /// </summary>
    private static int[][] updateLevels         = new int[4][] {
     new int [8],
     new int [8],
     new int [8],
     new int [8]
    };
    /// <summary>
    /// Cap per slot. Each cap equals the length of that slot's price row; for example, slot 3 caps
    /// at 10 and has 10 prices, so every level below the cap has a price.
    /// </summary>
    private static int[] maxUpdateLevels        = new int[8] {8, 3, 3, 10, 8, 3, 6, 6 };

    #region Update Data

    private static CarUpdateData[] carUpdateData = new CarUpdateData[4] {

        new CarUpdateData() {

            // In each slot every row has one column per level from 0 up to the cap, one more than
            // the price row: slot 1 caps at 3 and has 4 columns.
            updateData                          = new float [8][,] {

                new float[3,9] { {0, 2000, 2050, 2100, 2150, 2200, 2250, 2300, 2350 }, { 0, 20, 23, 26, 30, 32, 34, 36, 38 }, { 0, 1.8f, 1.9f, 2f, 2.1f, 2.2f, 2.3f, 2.4f, 2.5f} },
                new float[1,4] { {-150, -100, -50, 0 } },
                new float[1,4] { { 10, 15, 25, 35 } },
                new float[1,11] { { 0, 6, 8, 10, 12, 14, 16, 18, 20, 22, 24} },
                new float[1,9] { { 6, 7, 8, 9, 10, 11, 12, 13, 14 } },
                new float[1,4] { { 5, 3.5f, 2, 1 } },
                new float[2,7] { { 300, 325, 350, 375, 400, 425, 450 },  { 0.45f, 0.43f, 0.41f, 0.39f, 0.37f, 0.35f, 0.33f} },
                new float[1,7] { { 17, 18.5f, 20, 21.5f, 23, 24.5f, 26 } }

            },

            updatePrices                        = new int[8][] {
                new int[] {112, 75, 93, 121, 149, 177, 205, 233 },
                new int[] {137, 193, 279 },
                new int[] {142, 211, 314 },
                new int[] {163, 95, 110, 125, 140, 155, 170, 195, 210, 225},
                new int[] {50, 103, 134, 161, 195, 212, 234, 289 },
                new int[] {140, 207, 290 },
                new int[] {81, 144, 179, 219, 284, 312 },
                new int[] {92, 129, 169, 201, 269, 287 }
            }

        },

        new CarUpdateData() {

            updateData                          = new float [8][,] {

                new float[3,9] { {0, 2000, 2050, 2100, 2150, 2200, 2250, 2300, 2350 }, { 0, 20, 23, 26, 30, 32, 34, 36, 38 }, { 0, 1.8f, 1.9f, 2f, 2.1f, 2.2f, 2.3f, 2.4f, 2.5f} },
                new float[1,4] { {-300, -200, -100, 0 } },
                new float[1,4] { { 10, 15, 25, 35 } },
                new float[1,11] { { 0, 6, 8, 10, 12, 14, 16, 18, 20, 22, 24} },
                new float[1,9] { { 8, 9, 10, 11, 12, 13, 14, 15, 16 } },
                new float[1,4] { { 5.5f, 4, 2.5f, 1 } },
                new float[2,7] { { 500, 525, 550, 575, 600, 625, 650 },  { 0.45f, 0.43f, 0.41f, 0.39f, 0.37f, 0.35f, 0.33f} },
                new float[1,7] { { 24, 25, 26, 27, 28, 29, 30 } }

            },

            updatePrices                        = new int[8][] {
                new int[] { 178, 102, 116, 151, 186, 221, 256, 291 },
                new int[] { 180, 241, 289 },
                new int[] { 197, 271, 346 },
                new int[] { 204, 119, 138, 156, 175, 194, 213, 244, 263, 281 },
                new int[] { 113, 169, 186, 221, 255, 295, 342, 371 },
                new int[] { 194, 260, 301 },
                new int[] { 156, 196, 252, 284, 338, 385 },
                new int[] { 165, 182, 242, 259, 293, 353 }
            }

        },

        new CarUpdateData() {

            updateData                          = new float [8][,] {

                new float[3,9] { {0, 2000, 2050, 2100, 2150, 2200, 2250, 2300, 2350 }, { 0, 20, 23, 26, 30, 32, 34, 36, 38 }, { 0, 1.8f, 1.9f, 2f, 2.1f, 2.2f, 2.3f, 2.4f, 2.5f} },
                new float[1,4] { {-500, -350, -200, -50 } },
                new float[1,4] { { 10, 15, 25, 35 } },
                new float[1,11] { { 0, 6, 8, 10, 12, 14, 16, 18, 20, 22, 24} },
                new float[1,9] { { 6, 7, 8, 9, 10, 11, 12, 13, 14 } },
                new float[1,4] { { 5, 3.5f, 2, 1 } },
                new float[2,7] { { 700, 725, 750, 775, 800, 825, 850 },  { 0.45f, 0.43f, 0.41f, 0.39f, 0.37f, 0.35f, 0.33f} },
                new float[1,7] { { 26, 27, 28, 29, 30, 31, 32 } }

            },

            updatePrices                        = new int[8][] {
                new int[] { 188, 125, 140, 182, 224, 266, 308, 350 },
                new int[] { 191, 289, 362 },
                new int[] { 207, 304, 369 },
                new int[] { 245, 143, 165, 188, 210, 233, 255, 293, 315, 338 },
                new int[] { 140, 180, 238, 281, 301, 326, 376, 422 },
                new int[] { 204, 291, 369 },
                new int[] { 171, 223, 273, 294, 336, 379 },
                new int[] { 182, 218, 249, 276, 323, 358 }
            }

        },
        new CarUpdateData() {

            updateData                          = new float [8][,] {

                new float[3,9] { {0, 2000, 2050, 2100, 2150, 2200, 2250, 2300, 2350 }, { 0, 20, 23, 26, 30, 32, 34, 36, 38 }, { 0, 1.8f, 1.9f, 2f, 2.1f, 2.2f, 2.3f, 2.4f, 2.5f} },
                new float[1,4] { {-500, -350, -200, -50 } },
                new float[1,4] { { 10, 15, 25, 35 } },
                new float[1,11] { { 0, 6, 8, 10, 12, 14, 16, 18, 20, 22, 24} },
                new float[1,9] { { 7, 8, 9, 10, 11, 12, 13, 14, 15 } },
                new float[1,4] { { 5, 3.5f, 2, 1 } },
                new float[2,7] { { 600, 625, 650, 675, 700, 725, 750 },  { 0.45f, 0.43f, 0.41f, 0.39f, 0.37f, 0.35f, 0.33f} },
                new float[1,7] { { 20, 21.5f, 23, 24.5f, 26, 27.5f, 29 } }

            },

            updatePrices                        = new int[8][] {
                new int[] { 207, 142, 163, 212, 261, 310, 359, 408 },
                new int[] { 215, 307, 373 },
                new int[] { 273, 363, 409 },
                new int[] { 285, 166, 193, 219, 245, 271, 298, 341, 368, 394},
                new int[] { 169, 201, 276, 317, 343, 378, 396, 435 },
                new int[] { 228, 333, 390 },
                new int[] { 189, 265, 304, 354, 371, 422 },
                new int[] { 195, 235, 279, 347, 368, 411 }
            }

        }

     };

    #endregion

    #endregion

    #region Methods

    public static bool IsGameFinished() {

        return isGameFinished;
    }

    /// <summary>
    /// Saved under "isGameFinished", the same key LoadGameData reads; the older "gameFinished" key
    /// is read only during migration.
    /// </summary>
    public static void SetIfGameIsFinished(bool isFinished) {

        PlayerPrefsX.SetBool("isGameFinished", isFinished);
        isGameFinished              = isFinished;

    }

    public static bool ShowIntro() {

        return showIntro;
    }

    public static void SetIntro(bool show) {

        PlayerPrefsX.SetBool("showIntro", show);
        showIntro                   = show;
    }

    public static bool ShowOutro() {

        return showOutro;
    }

    public static void SetOutro(bool show) {

        PlayerPrefsX.SetBool("showOutro", show);
        showOutro                   = show;
    }

    #region Car Methods

    /// <summary>
    /// Sets the flag and saves the whole array each time.
    /// </summary>
    public static void UnlockedCar(int carIndex) {

        unlockedCars[carIndex]      = true;

        SaveUnlockedCars();

    }

    public static bool IsCarUnlocked(int carIndex) {

        return unlockedCars[carIndex];
    }

    static void SaveUnlockedCars() {

        PlayerPrefsX.SetBoolArray("unlockedCars", unlockedCars);
    }

    static void LoadUnlockedCars() {

        if (PlayerPrefs.HasKey("unlockedCars")) {

            unlockedCars            = PlayerPrefsX.GetBoolArray("unlockedCars");
        }
    }

    #endregion

    #region SettingsMethods

    public static void EnableMusic(bool isEnabled) {

        isMusicEnabled              = isEnabled;

        PlayerPrefsX.SetBool("isMusicEnabled", isMusicEnabled);

    }

    public static void EnableSounds(bool isEnabled) {

        isSoundsEnabled             = isEnabled;

        PlayerPrefsX.SetBool("isSoundsEnabled", isSoundsEnabled);
    }

    public static bool IsMusicEnabled() {

        return isMusicEnabled;
    }

    public static bool IsSoundsEnabled() {

        return isSoundsEnabled;
    }

    static void LoadSettingsData() {

        if (PlayerPrefs.HasKey("isMusicEnabled")) {

            isMusicEnabled          = PlayerPrefsX.GetBool("isMusicEnabled");
        }

        if (PlayerPrefs.HasKey("isSoundsEnabled")) {

            isSoundsEnabled         = PlayerPrefsX.GetBool("isSoundsEnabled");
        }

    }

    #endregion

    #region LevelMethods

    public static int GetActualSectionId() {

        return actualSectionId;
    }

    public static void SetActualSectionId(int sectionId) {

        actualSectionId             = sectionId;

        SaveSectionId();
        
    }

    /// <summary>
    /// The section is saved under "actualSectionId" while the level is saved under "actualStageId".
    /// LoadActualLevelNumbers reads these same two keys, so a rename must change both places.
    /// </summary>
    static void SaveSectionId() {

        PlayerPrefs.SetInt("actualSectionId", actualSectionId);

    }

    public static int GetActualLevelId() {

        return actualLevelId;
    }

    public static void SetActualLevelId(int levelId) {

        actualLevelId           = levelId;

        SaveLevelId();

    }

    static void SaveLevelId() {

        PlayerPrefs.SetInt("actualStageId", actualLevelId);

    }

    static void LoadActualLevelNumbers() {

        if (PlayerPrefs.HasKey("actualSectionId")) {

            actualSectionId     = PlayerPrefs.GetInt("actualSectionId");
        }

        if (PlayerPrefs.HasKey("actualStageId")) {

            actualLevelId       = PlayerPrefs.GetInt("actualStageId");
        }
    }

    /// <summary>
    /// Example: stage 0 gives 448.1 + 617.08 + 813.1 = 1878.28.
    /// </summary>
    public static float GetStageDistance(int stageNumber) {

        float stageDistance = 0;

        for (int i = 0; i < sectionDistances[stageNumber].Length; i++) {

            stageDistance += sectionDistances[stageNumber][i];

        }

        return stageDistance;
    }

    public static float GetSectionDistance(int stageNumber, int sectionNumber) {

        return sectionDistances[stageNumber][sectionNumber];
    }

    #endregion

    #region Car

    public static void SetActualCarIndex(int carIdx) {

        actualCarIndex          = carIdx;
        PlayerPrefs.SetInt("actualCarIndex", actualCarIndex);
    }

    public static int GetActualCarIndex() {

        return actualCarIndex;
    }

    static void LoadActualCarIndex() {

        if (PlayerPrefs.HasKey("actualCarIndex")) {

            actualCarIndex          = PlayerPrefs.GetInt("actualCarIndex");
        }

    }

    #endregion

    #region Tutorial

    public static void SetShowTutorial(bool show) {

        showTutorial                = show;

        PlayerPrefsX.SetBool("showTutorial", show);

    }

    #endregion

    #region Achievements

    public static float GetBestDistance(int levelID, int sectionID) {

        // Level and section numbers start at 1. Level 1, section 1 gives 3 * (3 + 1 - 4) = 0, and
        // level 4, section 3 gives 3 * 11 = 33, whose zombie entry at 35 is the last of the 36
        // slots.
        int idxCalc                 = 3 * (3 * (levelID) + sectionID - 4);

        return bestResults[idxCalc];

    }

    public static float GetBestAvgSpeed(int levelID, int sectionID) {

        int idxCalc                 = 3 * (3 * (levelID) + sectionID - 4);
        // Offset 1 selects the average-speed entry of the triple.
        idxCalc                     += 1;

        return bestResults[idxCalc];
    }

    public static float GetMostZombiesHit(int levelID, int sectionID) {

        int idxCalc                 = 3 * (3 * (levelID) + sectionID - 4);
        idxCalc                     += 2;

        return bestResults[idxCalc];
    }

    public static void SetBestDistance(float distance, int levelID, int sectionID) {

        int idxCalc                 = 3 * (3 * (levelID) + sectionID - 4);

        bestResults[idxCalc]        = distance;
        // Every setter writes the full 36-value array, not just the changed entry.
        SaveBestResult();
    }

    public static void SetBestAvgSpeed(float avgSpeed, int levelID, int sectionID) {

        int idxCalc                 = 3 * (3 * (levelID) + sectionID - 4);
        idxCalc                     += 1;

        bestResults[idxCalc]        = avgSpeed;
        SaveBestResult();
    }

    public static void SetMostZombiesHit(float zombiesHit, int levelID, int sectionID) {

        int idxCalc                 = 3 * (3 * (levelID) + sectionID - 4);
        idxCalc                     += 2;

        bestResults[idxCalc]        = zombiesHit;
        SaveBestResult();
    }

    static void LoadBestResults() {

        if (PlayerPrefs.HasKey("bestResults")) {

            // The saved array replaces the default as it is, without a length check.
            bestResults             = PlayerPrefsX.GetFloatArray("bestResults");

        }

    }

    static void SaveBestResult() {

        PlayerPrefsX.SetFloatArray("bestResults", bestResults);
    }

    #endregion

    #region LoadGameData

    static void LoadUpdateLevels() {
        
        for (int i = 0; i < updateLevels.Length; i++) {

            if (PlayerPrefs.HasKey("car" + i)) {

                // Keys run from "car0" to "car3"; a car with no key keeps its zeroed levels.
                updateLevels[i]     = PlayerPrefsX.GetIntArray("car" + i);
            }
        }
    }
    #endregion

    #region LoadGameData

    /// <summary>
    /// Reads each stored key if it is present; a missing key keeps the field's default, so for
    /// example showIntro stays true on a fresh install. Each helper below reads its own keys into
    /// its own fields, so their order does not change the result.
    /// </summary>
    public static void LoadGameData() {

        if (PlayerPrefs.HasKey("showOutro")) {

            showOutro               = PlayerPrefsX.GetBool("showOutro");
        }

        if (PlayerPrefs.HasKey("showIntro")) {

            showIntro               = PlayerPrefsX.GetBool("showIntro");
        }

        if (PlayerPrefs.HasKey("isGameFinished")) {

            isGameFinished          = PlayerPrefsX.GetBool("isGameFinished");

        }

        if (PlayerPrefs.HasKey("showTutorial")) {
            
            showTutorial            = PlayerPrefsX.GetBool("showTutorial");
        
        }

        LoadActualLevelNumbers();

        LoadUpdateLevels();

        LoadActualCarIndex();

        LoadUnlockedCars();

        LoadSettingsData();

        LoadBestResults();

    }

    #endregion

    #region Car Updates

    public static int GetTotalUpgrades(int carIdx) {

        int totalUpgrades = 0;

        // Example: levels {2, 1, 0, 0, 0, 0, 0, 0} give 3.
        for(int i = 0; i < updateLevels[carIdx].Length; i++) {

            totalUpgrades += updateLevels[carIdx][i];

        }

        return totalUpgrades;
    }
    
    public static void SetUpgradeLevels(int carIdx, int[] updates) {
        
        // Stores the passed array itself rather than a copy, so later changes the caller makes to
        // that array also change the car's levels.
        updateLevels[carIdx]            = updates;
        SaveUpdate(carIdx);

    }

    public static int GetMaxUpdateLevel(int updateIdx) {

        return maxUpdateLevels[updateIdx];
    }

    public static void IncreaseCarUpdateLevel(int carIdx, int updateIdx) {

        // Raises the level by one and saves it; the cap is tested separately by CanUpgradeCar.
        updateLevels[carIdx][updateIdx]++;

        SaveUpdate(carIdx);
       
    }

    public static bool CanUpgradeCar(int carIdx, int updateIdx) {

        // Returns false once the slot's level has reached its cap.
        if (updateLevels[carIdx][updateIdx] == maxUpdateLevels[updateIdx]) {

            return false;
        }

        return true;
    }

    public static int GetCarUpgradeLevel (int carIdx, int updateIdx) {

        return updateLevels[carIdx][updateIdx];

    }

    static void SaveUpdate(int carIdx) {

        PlayerPrefsX.SetIntArray("car" + carIdx, updateLevels[carIdx]);

    }

    public static void ResetUpdateLevels() {

        for (int i = 0; i < updateLevels.Length; i++) {

            // New arrays of eight zeros replace the old ones, so arrays handed out earlier are no
            // longer tied to the stored levels.
            updateLevels[i]         = new int[8];
            SaveUpdate(i);

        }
    }

    public static int GetUpgradePrice(int carIdx, int updateIdx) {

        int level                       = GetCarUpgradeLevel(carIdx, updateIdx);

        // The current level indexes the price row. For car 0, slot 1, level 0 costs 137 and level
        // 2 costs 279.
        return carUpdateData[carIdx].updatePrices[updateIdx][level];
    }

    public static CarUpdateData GetCarUpdate (int carIdx) {

        // Returns the shared table object, so any edit made through it changes the values every
        // caller sees.
        return carUpdateData[carIdx];

    }

    #endregion

    #endregion

}
