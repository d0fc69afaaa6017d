/// <summary>
/// The game's texts in the current language; English is the one language the project holds.
/// </summary>
public class TextManager {

    #region Turbo Tutorial
    /// <summary>
    /// Each text starts as null; InitLanguage is where this class fills it.
    /// </summary>
    public static string turboWindow1Text;
    public static string turboWindow2Text;
    public static string turboWindow3Text;
    #endregion

    #region Results
    public static string distanceText;
    public static string zombiesHitsText;
    public static string averageSpeedText;
    public static string totalCoinsText;
    public static string adText;
    public static string garageText;
    #endregion

    #region Pause
    public static string pauseText;
    public static string resumeText;
    public static string restartText;
    #endregion

    /// <summary>
    /// Sets all twelve texts to English. Each field in the class is assigned here, so calling this
    /// again just assigns the same strings.
    /// </summary>
    public static void InitLanguage() {

        turboWindow1Text                = "Press the turbo button.";
        turboWindow2Text                = "Turbo gives a short burst of speed.";
        turboWindow3Text                = "Upgrade the turbo in the garage.";

        distanceText                    = "Distance";
        zombiesHitsText                 = "Zombies hit";
        averageSpeedText                = "Average speed";
        totalCoinsText                  = "Total coins";
        adText                          = "Watch an ad";
        garageText                      = "Garage";

        pauseText                       = "Paused";
        resumeText                      = "Resume";
        restartText                     = "Restart";
    }
}
