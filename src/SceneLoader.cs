using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Shows a loading screen, loads SceneController.sceneToLoad asynchronously, then fades and
/// activates it.
/// </summary>
public class SceneLoader : MonoBehaviour
{
    [Header("Loading Visuals")]
    public Image loadingIcon;
    public Text loadingText;
    public Image progressBar;
    public Image fadeOverlay;
    [Header("Loading Visuals")]
    public bool loadOnStart = true;
    [Header("Loading Settings")]
    public LoadSceneMode loadSceneMode = LoadSceneMode.Single;
    public ThreadPriority loadThreadPriority = ThreadPriority.Low;
    [Header("Timing Settings")]
    public float waitOnLoadEnd = 0.25f;
    public float fadeDuration = 0.25f;
    [Header("Other")]
    public AudioListener audioListener;

    private AsyncOperation operation;
    private Scene currentScene;
    private string sceneToLoad = string.Empty;

    void Start()
    {
        if (!loadOnStart)
        {
            return;
        }

        LoadScene();
    }
        
    /// <summary>
    /// timeScale is reset because the coroutine waits on WaitForSeconds, which would never finish
    /// if the game was left paused.
    /// </summary>
    public void LoadScene()
    {
        Time.timeScale = 1.0f;
        progressBar.fillAmount = 0.0f;
        sceneToLoad = SceneController.sceneToLoad;
        fadeOverlay.gameObject.SetActive(true);
        currentScene = SceneManager.GetActiveScene();
        StartCoroutine(LoadAsync(sceneToLoad));
    }

    private IEnumerator LoadAsync(string sceneName)
    {
        // Enable the loading visuals - we always do this regardless of scene load mode.
        ShowLoadingVisuals();

        // Always wait until the next frame to start the level load to give the
        // loading screen visuals chance to show up. This is critical since loading
        // may cause the main thread to hitch and if the loading screen has not
        // yet displayed out to player he or she may think the game got frozen.
        yield return null;

        // Fade the overlay out to reveal the loading screen.
        FadeIn();

        // Start the async load operation with the configured thread priority.
        StartOperation(sceneName);

        // While we are loading the new scene (while the operation reports not completion)
        //  then query it's status so we can update the progress bar.
        float lastProgress = 0f;
        // A single-mode load stops at progress 0.9 while activation is held back, so waiting for
        // isDone there would never end.
        while (!DoneLoading())
        {
            yield return null;

            // If the loading progress of the operation changed then update
            //  the progress bar.
            if (!Mathf.Approximately(operation.progress, lastProgress))
            {
                progressBar.fillAmount = operation.progress;
                lastProgress = operation.progress;
            }
        }

        // In additive mode the new scene has its own audio listener,
        //  so disable the one of the loading scene.
        if (loadSceneMode == LoadSceneMode.Additive)
        {
            audioListener.enabled = false;
        }

        // Tell the loading UI we are done and wait just a bit before hiding
        //  the loading screen visuals.
        ShowCompletionVisuals();
        yield return new WaitForSeconds(waitOnLoadEnd);

        // Fade the overlay back in before switching to the new scene.
        FadeOut();
        yield return new WaitForSeconds(fadeDuration);

        // In additive mode we unload the loading scene now. Otherwise we release
        //   the level loading operation to allow it to flip to the new scene.
        if (loadSceneMode == LoadSceneMode.Additive)
        {
            // Unloads by the name captured at start, so it targets the loading scene rather than
            // the newly added one.
            SceneManager.UnloadSceneAsync(currentScene.name);
        }
        else
        {
            // If we were doing a non-additive load the set flag so we
            //  just flip over to the new scene.
            operation.allowSceneActivation = true;
        }
    }

    private void StartOperation(string levelName)
    {
        Application.backgroundLoadingPriority = loadThreadPriority;
        operation = SceneManager.LoadSceneAsync(levelName, loadSceneMode);

        // If we are loading the next level in a non-additive way then we are going
        //  to flip the flag to prevent the operation from flipping to the new
        //  level until we want it to.
        if (loadSceneMode == LoadSceneMode.Single)
        {
            // Activation is held back so the fade-out can finish before the new scene replaces
            // this one.
            operation.allowSceneActivation = false;
        }
    }

    private bool DoneLoading()
    {
        return loadSceneMode == LoadSceneMode.Additive && operation.isDone ||
            loadSceneMode == LoadSceneMode.Single && operation.progress >= 0.9f;
    }

    private void FadeIn()
    {
        // The last argument makes the fade use unscaled time, so it runs whatever the time scale.
        fadeOverlay.CrossFadeAlpha(0f, fadeDuration, true);
    }

    private void FadeOut()
    {
        fadeOverlay.CrossFadeAlpha(1f, fadeDuration, true);
    }

    private void ShowLoadingVisuals()
    {
        progressBar.fillAmount = 0.0f;
    }

    private void ShowCompletionVisuals()
    {
        progressBar.fillAmount = 1.0f;
    }
}
