using UnityEngine;

/// <summary>
/// A zombie on layer 17 with no Rigidbody2D of its own; a blast kills it and throws its body parts.
/// </summary>
public class Zombie : MonoBehaviour {

    public Rigidbody2D[] bodyParts;
    private LevelController levelController;

	void Start () {

        levelController             = GameObject.FindGameObjectWithTag("LevelController").GetComponent<LevelController>();
	}

    public void HitZombie (Vector3 force) {

        levelController.musicController.PlayZombieDeathSound();

        for (int i = 0; i < bodyParts.Length; i++) {

            bodyParts[i].AddForce(force);
        }
    }
}
