/*
 * Fills the level UI labels with strings from TextManager when the object wakes.
 */
using TMPro;
using UnityEngine;

public class LevelTextController : MonoBehaviour
{
    public TextMeshProUGUI turboWindow1Text;
    public TextMeshProUGUI turboWindow2Text;
    public TextMeshProUGUI turboWindow3Text;
    [Space(5)]
    public TextMeshProUGUI distanceText;
    public TextMeshProUGUI zombieHitsText;
    public TextMeshProUGUI averageSpeedText;
    public TextMeshProUGUI totalCoinsText;
    public TextMeshProUGUI resultGarageText;
    public TextMeshProUGUI adText;
    [Space(5)]
    public TextMeshProUGUI pauseText;
    public TextMeshProUGUI resumeText;
    public TextMeshProUGUI restartText;
    public TextMeshProUGUI garageText;

    void Awake()
    {
        SetTexts();
    }

    /// <summary>
    /// Can be called again to refresh every label from TextManager's current strings.
    /// resultGarageText and garageText both receive TextManager.garageText, and the field
    /// zombieHitsText takes TextManager.zombiesHitsText. Each referenced label must be assigned,
    /// because every line dereferences its field.
    /// </summary>
    public void SetTexts()
    {
        turboWindow1Text.text = TextManager.turboWindow1Text;
        turboWindow2Text.text = TextManager.turboWindow2Text;
        turboWindow3Text.text = TextManager.turboWindow3Text;
        distanceText.text = TextManager.distanceText;
        zombieHitsText.text = TextManager.zombiesHitsText;
        averageSpeedText.text = TextManager.averageSpeedText;
        totalCoinsText.text = TextManager.totalCoinsText;
        adText.text = TextManager.adText;
        resultGarageText.text = TextManager.garageText;
        pauseText.text = TextManager.pauseText;
        resumeText.text = TextManager.resumeText;
        restartText.text = TextManager.restartText;
        garageText.text = TextManager.garageText;
    }
}
