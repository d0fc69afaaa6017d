using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    [Fact]
    public void BootLoadsTheSaveOfAnEarlierRun()
    {
        PlayerPrefs.SetInt("isFirstStart", 0);
        PlayerPrefs.SetInt("coins", 321);
        PlayerPrefs.SetInt("actualStageId", 3);
        PlayerPrefs.SetInt("actualSectionId", 2);
        PlayerPrefs.SetInt("actualCarIndex", 2);
        PlayerPrefsX.SetBoolArray("unlockedCars", new[] { true, false, true, false });
        PlayerPrefsX.SetIntArray("car2", new[] { 1, 2, 3, 0, 0, 0, 0, 0 });
        PlayerPrefsX.SetBool("isMusicEnabled", false);
        PlayerPrefsX.SetBool("isSoundsEnabled", false);
        var best = new float[36];
        // The 36 values are 4 stages, 3 sections and 3 results each, at ((stage-1)*3 +
        // section-1)*3; stage 2, section 1 gives index 9, and stage 4, section 3 gives 33.
        best[9] = 512.5f;
        PlayerPrefsX.SetFloatArray("bestResults", best);
        PlayerPrefsX.SetBool("showIntro", false);
        PlayerPrefsX.SetBool("showOutro", true);
        PlayerPrefsX.SetBool("isGameFinished", true);
        PlayerPrefsX.SetBool("showTutorial", false);

        // Boot must read every saved value written above.
        Boot();

        Assert.Equal(321, CoinManager.coins);
        Assert.Equal((3, 2, 2), (GameData.GetActualLevelId(), GameData.GetActualSectionId(), GameData.GetActualCarIndex()));
        Assert.True(GameData.IsCarUnlocked(2));
        Assert.False(GameData.IsCarUnlocked(1));
        // The upgrades saved for car2, 1+2+3, total 6.
        Assert.Equal(6, GameData.GetTotalUpgrades(2));
        Assert.False(GameData.IsMusicEnabled() || GameData.IsSoundsEnabled());
        Assert.Equal(512.5f, GameData.GetBestDistance(2, 1));
        Assert.False(GameData.ShowIntro() || GameData.showTutorial);
        Assert.True(GameData.ShowOutro() && GameData.IsGameFinished());
        // Boot also sets the frame rate to 30.
        Assert.Equal(30, Application.targetFrameRate);
    }

    [Fact]
    public void FirstStartWithNoCoinsAndTheTutorialGetsTheBonus()
    {
        PlayerPrefs.SetInt("coins", 0);
        PlayerPrefsX.SetBool("showTutorial", true);
        PlayerPrefsX.SetIntArray("car1", new[] { 2, 0, 0, 0, 0, 0, 0, 0 });

        Boot();

        // A first start with 0 coins and the tutorial on grants 50 coins and clears the saved
        // upgrades of car1.
        Assert.Equal(50, CoinManager.coins);
        Assert.Equal(0, GameData.GetTotalUpgrades(1));
        Assert.Equal(new int[8], PlayerPrefsX.GetIntArray("car1"));
    }

    [Fact]
    public void OldSaveIsImportedOnceInTheCarOrder()
    {
        PlayerPrefs.SetInt("actualLevel", 2);
        PlayerPrefs.SetInt("actualSection", 3);
        PlayerPrefs.SetInt("actualCarIndex", 1);
        PlayerPrefs.SetInt("playerMoney", 777);
        PlayerPrefsX.SetBool("gameFinished", true);
        PlayerPrefs.SetInt("tutorialStep3", 1);
        PlayerPrefsX.SetBool("showIntro", false);
        int[] Levels(int first) => new[] { first, 0, 0, 0, 0, 0, 0, 0 };
        // The old file lists the cars in the order miniCooper, dodge, porshce, mercedes, which
        // become indexes 0 to 3; each first upgrade level is car + 1.
        var old = new UnlockedUpdateLevels { miniCooper = Levels(1), dodge = Levels(2), porshce = Levels(3), mercedes = Levels(4) };
        using (FileStream file = File.Create(Application.persistentDataPath + "/unlockedUpdates.data"))
            new BinaryFormatter().Serialize(file, old);

        Boot();

        Assert.Equal((2, 3, 1, 777), (GameData.GetActualLevelId(), GameData.GetActualSectionId(), GameData.GetActualCarIndex(), CoinManager.coins));
        // The imported money is written under the new "coins" key.
        Assert.Equal(777, PlayerPrefs.GetInt("coins"));
        Assert.True(GameData.IsGameFinished());
        Assert.False(GameData.ShowOutro() || GameData.ShowIntro() || GameData.showTutorial);
        for (int car = 0; car < 4; car++) Assert.Equal(car + 1, GameData.GetCarUpgradeLevel(car, 0));

        PlayerPrefs.SetInt("actualLevel", 4);
        Boot();
        // The import runs only once, so changing an old key afterwards has no effect.
        Assert.Equal(2, GameData.GetActualLevelId());
    }

    [Fact]
    public void OldUpgradeFileNamingAnotherTypeIsRefused()
    {
        using (FileStream file = File.Create(Application.persistentDataPath + "/unlockedUpdates.data"))
            new BinaryFormatter().Serialize(file, new List<int> { 1 });

        // An old upgrade file that holds another type makes Boot throw.
        Assert.Throws<SerializationException>(() => Boot());
    }

    [Fact]
    public void CoinsBuyAtTheBalanceAndAreSaved()
    {
        CoinManager.coins = 100;
        // A balance of 100 is enough for a price of exactly 100, but not for 101.
        Assert.True(CoinManager.IsEnoughtCoinsToBuy(100));
        Assert.False(CoinManager.IsEnoughtCoinsToBuy(101));

        CoinManager.Buy(100);
        CoinManager.AddCoins(30);
        CoinManager.coins = 999;
        CoinManager.LoadCoins();

        // LoadCoins brings back the saved 0 + 30 = 30 and replaces the 999 held in memory.
        Assert.Equal(30, CoinManager.coins);
    }

    [Fact]
    public void UpgradesUpToTheMaximumCarsUnlockAndAreSaved()
    {
        int wheel = (int)GameData.CarUpgrades.Wheel;
        GameData.ResetUpdateLevels();
        // The Turbo price at level 0 is 112.
        Assert.Equal(112, GameData.GetUpgradePrice(0, (int)GameData.CarUpgrades.Turbo));

        int paid = 0;
        while (GameData.CanUpgradeCar(0, wheel))
        {
            paid += GameData.GetUpgradePrice(0, wheel);
            GameData.IncreaseCarUpdateLevel(0, wheel);
        }
        GameData.UnlockedCar(2);
        GameData.SetActualCarIndex(2);

        // The wheel is upgraded three times, for 137, 193 and 279 coins, 609 in all, before it
        // reaches its maximum level of 3.
        Assert.Equal(137 + 193 + 279, paid);
        Assert.Equal(GameData.GetMaxUpdateLevel(wheel), GameData.GetCarUpgradeLevel(0, wheel));
        Assert.Equal(3, GameData.GetTotalUpgrades(0));
        Assert.Equal(3, PlayerPrefsX.GetIntArray("car0")[wheel]);
        Assert.True(GameData.IsCarUnlocked(2) && PlayerPrefsX.GetBoolArray("unlockedCars")[2]);
        Assert.Equal(2, PlayerPrefs.GetInt("actualCarIndex"));

        GameData.ResetUpdateLevels();
        // Resetting clears the upgrades saved for car 0.
        Assert.Equal(0, GameData.GetTotalUpgrades(0));
    }

    [Fact]
    public void ProgressAndBestResultsOfTheLastSectionAreSaved()
    {
        GameData.SetActualLevelId(4);
        GameData.SetActualSectionId(3);
        GameData.SetBestDistance(800.5f, 4, 3);
        GameData.SetBestAvgSpeed(55f, 4, 3);
        GameData.SetMostZombiesHit(12f, 4, 3);

        float[] saved = PlayerPrefsX.GetFloatArray("bestResults");
        Assert.Equal(36, saved.Length);
        // The last section of stage 4 takes the final three slots, 33 to 35.
        Assert.Equal(new[] { 800.5f, 55f, 12f }, saved[33..]);
        Assert.Equal((4, 3), (PlayerPrefs.GetInt("actualStageId"), PlayerPrefs.GetInt("actualSectionId")));
        Assert.Equal(1878.28f, GameData.GetStageDistance(0), 2);
        Assert.Equal(922.5f, GameData.GetSectionDistance(1, 2));
    }
}
