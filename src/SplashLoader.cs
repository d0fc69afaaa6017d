/*
 * Shows the splash logo animation and then loads the "menu" scene with the SceneLoader in this
 * scene.
 */
using UnityEngine.UI;
using UnityEngine;

public class SplashLoader : MonoBehaviour
{
    public SceneLoader sceneLoader;
    public Image dallefenLogoImg;
    private RectTransform dallefenLogoRT;

    void Awake()
    {
        // Runs in Awake so the language is set before any Start method uses TextManager.
        TextManager.InitLanguage();
    }
    void Start ()
    {
        dallefenLogoRT = dallefenLogoImg.GetComponent<RectTransform>();
        StartDallefenLogoAnimation();
    }

    private void StartDallefenLogoAnimation()
    {
        Color logoColor = dallefenLogoImg.color;

        // After 2 s the logo scales to full size over 1.5 s and fades in over 1 s. At 5 s it fades
        // out over 1 s and then triggers the menu load. Both alpha tweens write into the one
        // captured logoColor, and their time windows do not overlap.
        LeanTween.scale(dallefenLogoRT, Vector3.one, 1.5f).setDelay(2.0f);
        LeanTween.value(0, 1, 1).setOnUpdate((float a) =>
        {
            logoColor.a = a;
            dallefenLogoImg.color = logoColor;
        }).setDelay(2.0f);
        LeanTween.value(1, 0, 1).setOnUpdate((float a) =>
        {
            logoColor.a = a;
            dallefenLogoImg.color = logoColor;
        }).setOnComplete(() =>
        {
            LoadMainMenu();
        }).setDelay(5.0f);
    }
    
    private void LoadMainMenu()
    {
        // The static name is set first, because SceneLoader.LoadScene reads
        // SceneController.sceneToLoad. This path calls the loader directly, without going through
        // a separate loading scene.
        SceneController.sceneToLoad = "menu";
        sceneLoader.LoadScene();
    }
}
