/*
 * Implements a breakable crate that shatters into ObstaclePart pieces and later reassembles itself
 * for reuse from a pool. Start caches each part's local position and rotation. Destroy hides the
 * crate body and launches the parts with the crate's velocity. Each part reports back through
 * AddDestroyedPart, and once all of them have reported, ResetCrate restores the layout and
 * deactivates the crate so the pool can hand it out again.
 */
using UnityEngine;
using Spine.Unity;

public class Obstacle : MonoBehaviour
{
    public int id;
    public SpriteRenderer spriteRenderer;
    public Rigidbody2D rb2D;
    public BoxCollider2D boxColl2D;
    public ObstaclePart[] obstacleParts;
    private Vector3[] cratePartsPosition;
    private Quaternion[] cratePartsRotation;
    private int cratePartsCount;
    private int destroyedCratePartsCount;
    private bool isDestroyed;
    private LevelController levelController;
    public float brakeForce = 15.0f;

    void Start()
    {
        levelController = GameObject.FindGameObjectWithTag("LevelController").GetComponent<LevelController>();
        cratePartsCount = obstacleParts.Length;
        destroyedCratePartsCount = 0;
        cratePartsPosition = new Vector3[cratePartsCount];
        cratePartsRotation = new Quaternion[cratePartsCount];
        for(int i = 0; i < obstacleParts.Length; i++)
        {
            cratePartsPosition[i] = obstacleParts[i].transform.localPosition;
            cratePartsRotation[i] = obstacleParts[i].transform.localRotation;
        }
        // Overwrites the inspector value with a random threshold of 3 to 7 for this crate.
        brakeForce = Random.Range(3.0f, 7.0f);
        rb2D.mass = LevelController.obstacleWeights;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // A hit from layer 15 on an intact crate deactivates it and clears its rotation, without
        // breaking it.
        if (!isDestroyed && collision.gameObject.layer.Equals(15))
        {
            gameObject.SetActive(false);
            gameObject.transform.rotation = Quaternion.identity;
        }
        else if (collision.gameObject.layer.Equals(21))
        {
            Destroy();
        }
        else if (collision.relativeVelocity.magnitude > brakeForce)
        {
            Destroy();
        }
    }

    public void Destroy()
    {
        isDestroyed = true;
        levelController.musicController.PlayCrateBreakSound();
        // The velocity is read before the body is made static, because a static body has no
        // velocity to pass on to the parts.
        Vector2 crateVelocity = rb2D.velocity;
        spriteRenderer.enabled = false;
        rb2D.bodyType = RigidbodyType2D.Static;
        boxColl2D.enabled = false;
        for (int i = 0; i < cratePartsCount; i++)
        {
            obstacleParts[i].gameObject.SetActive(true);
            obstacleParts[i].AddForce(crateVelocity);
        }
    }

    /// <summary>
    /// Counts each returned part, and when the count equals the number of parts, resets the crate.
    /// </summary>
    public void AddDestroyedPart()
    {
        destroyedCratePartsCount++;
        if(destroyedCratePartsCount == cratePartsCount)
        {
            ResetCrate();
        }
    }

    public void ResetCrate()
    {
        destroyedCratePartsCount = 0;
        isDestroyed = false;
        gameObject.transform.rotation = Quaternion.identity;
        for (int i = 0; i < cratePartsCount; i++)
        {
            obstacleParts[i].transform.localRotation = cratePartsRotation[i];
            obstacleParts[i].transform.localPosition = cratePartsPosition[i];
        }
        boxColl2D.enabled = true;
        spriteRenderer.enabled = true;
        rb2D.bodyType = RigidbodyType2D.Dynamic;
        // The crate is deactivated only if it is still active. This puts it back among the free
        // objects of its pool.
        if (isActiveAndEnabled)
        {
            gameObject.SetActive(false);
        }
    }
}
