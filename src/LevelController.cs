using UnityEngine;

/// <summary>
/// The level's hub, found by the tag "LevelController": holds the camera shake, the music and the
/// car, and the obstacle weight of the current car.
/// </summary>
public class LevelController : MonoBehaviour {

    public CameraShake cameraShake;
    public LevelMusicController musicController;
    public CarController carController;

    /// <summary>
    /// Set in Awake from the current car's Weight upgrade, so every obstacle's Start and every
    /// explosion sees it.
    /// </summary>
    public static float obstacleWeights;

	void Awake () {

        int car                             = GameData.GetActualCarIndex();
        obstacleWeights                     = GameData.GetCarUpdate(car).updateData[(int)GameData.CarUpgrades.Weight][0, GameData.GetCarUpgradeLevel(car, (int)GameData.CarUpgrades.Weight)];
	}

    void Start () {

        musicController.InitMusic();
    }
}
