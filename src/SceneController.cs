/*
 * Starts a scene change through an intermediate loading scene. The target name is stored in the
 * static sceneToLoad, which SceneLoader reads when it starts loading.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class SceneController
{
    public enum LoadingScene
    {
        MenuToGame,
        GameToMenu
    };

    private static string gameToMenuLoadingScene = "gameToMenuLoadingScene";
    private static string menuToGameLoadingScene = "menuToGameLoadingScene";
    public static string sceneToLoad = string.Empty;

    public static void LoadScene(string sceneToLoad, LoadingScene loadingScene)
    {
        // Sets the priority to High here, but SceneLoader.StartOperation later replaces it with
        // its own loadThreadPriority.
        Application.backgroundLoadingPriority = ThreadPriority.High;
        // The name must be stored before the loading scene loads, because SceneLoader reads it
        // from this field.
        SceneController.sceneToLoad = sceneToLoad;
        if (loadingScene.Equals(LoadingScene.MenuToGame))
        {
            SceneManager.LoadScene(menuToGameLoadingScene);
        }
        else if(loadingScene.Equals(LoadingScene.GameToMenu))
        {
            SceneManager.LoadScene(gameToMenuLoadingScene);
        }
    }
}
