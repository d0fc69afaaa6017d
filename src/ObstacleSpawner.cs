/*
 * Spawns pooled crates and wood planks at marker transforms the first time a layer-8 object enters
 * its trigger, then deactivates the markers and itself.
 */
using UnityEngine;

public class ObstacleSpawner : MonoBehaviour
{
    public Transform[] obstacles;
    private LevelObjectPooler levelObjectPooler;
    private bool isTriggered;
    
    void Awake()
    {
        levelObjectPooler = GameObject.FindGameObjectWithTag("LevelObjectPooler").GetComponent<LevelObjectPooler>();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // isTriggered is never reset, so later entries, even after reactivation, spawn nothing
        // more.
        if(collision.gameObject.layer.Equals(8) && !isTriggered)
        {
            isTriggered = true;
            GenerateCrates();
        }
    }

    private void GenerateCrates()
    {
        for(int i = 0; i < obstacles.Length; i++)
        {
            // The name test is case-sensitive. Markers whose names contain "wood" get a plank, and
            // all others get a crate.
            if (!obstacles[i].gameObject.name.Contains("wood"))
            {
                // The integer Range excludes 3, so only cases 0 to 2 occur and the default branch
                // is never taken.
                int crate = Random.Range(0, 3);
                Vector3 position = obstacles[i].position;
                Quaternion rotation = obstacles[i].rotation;

                switch (crate)
                {
                    case 0:
                        GameObject crate1 = levelObjectPooler.crate1OP.GetObject();
                        crate1.transform.position = position;
                        crate1.transform.rotation = rotation;
                        // Activating the object claims it from the pool, because GetObject only
                        // returns inactive instances.
                        crate1.SetActive(true);
                        break;

                    case 1:
                        GameObject crate2 = levelObjectPooler.crate2OP.GetObject();
                        crate2.transform.position = position;
                        crate2.transform.rotation = rotation;
                        crate2.SetActive(true);
                        break;

                    case 2:
                        GameObject crate3 = levelObjectPooler.crate3OP.GetObject();
                        crate3.transform.position = position;
                        crate3.transform.rotation = rotation;
                        crate3.SetActive(true);
                        break;

                    default:
                        break;
                }
            }
            else
            {
                // Same pattern as the crates, but the three plank pools are used.
                int plank = Random.Range(0, 3);
                Vector3 position = obstacles[i].position;
                Quaternion rotation = obstacles[i].rotation;

                switch (plank)
                {
                    case 0:
                        GameObject plank1 = levelObjectPooler.woodPlank1OP.GetObject();
                        plank1.transform.position = position;
                        plank1.transform.rotation = rotation;
                        plank1.SetActive(true);
                        break;

                    case 1:
                        GameObject plank2 = levelObjectPooler.woodPlank2OP.GetObject();
                        plank2.transform.position = position;
                        plank2.transform.rotation = rotation;
                        plank2.SetActive(true);
                        break;

                    case 2:
                        GameObject plank3 = levelObjectPooler.woodPlank3OP.GetObject();
                        plank3.transform.position = position;
                        plank3.transform.rotation = rotation;
                        plank3.SetActive(true);
                        break;

                    default:
                        break;
                }
            }
            // Each marker is hidden once its object is placed.
            obstacles[i].gameObject.SetActive(false);
        }
        gameObject.SetActive(false);
    }
}
