/*
 * Handles one fragment of a broken crate. It flies off with the velocity it is given, then hides
 * itself either after 3 seconds or as soon as it leaves the camera view. Each hide reports to the
 * owning Obstacle, which counts the hides to know when every fragment is gone.
 */
using System.Collections;
using UnityEngine;

public class ObstaclePart : MonoBehaviour
{
    public Obstacle obstacle;
    public SpriteRenderer spriteRenderer;
    public Rigidbody2D rb2D;
    private bool destroyCoroutineIsRunning;

    public void AddForce(Vector3 relativeVelocity)
    {
        // The normalized vector times its magnitude equals the input vector, so the part moves
        // with the crate's velocity scaled by a random 0.85 to 1.8, and spins at 40 to 70 degrees
        // per second.
        rb2D.velocity = relativeVelocity.normalized * relativeVelocity.magnitude * Random.Range(0.85f, 1.8f);
        rb2D.angularVelocity = Random.Range(40.0f, 70.0f);
        // StartCoroutine needs an active object, so an inactive part gets its velocity but no
        // timed hide.
        if (isActiveAndEnabled)
        {
            StartCoroutine(DestroyPartCoroutine());
        }
    }

    void DestroyPart()
    {
        HidePart();
    }

    void OnBecameInvisible()
    {
        // A part still counting down is hidden as soon as it goes off screen. Deactivating the
        // object also halts its running coroutines, so the timer does not hide the part a second
        // time.
        if (destroyCoroutineIsRunning)
        {
            StopCoroutine(DestroyPartCoroutine());
            HidePart();
        }
        else if (LeanTween.isTweening(gameObject))
        {
            LeanTween.cancel(gameObject);
            HidePart();
        }
    }

    private void HidePart()
    {
        gameObject.SetActive(false);
        obstacle.AddDestroyedPart();
    }

    /// <summary>
    /// The flag lets OnBecameInvisible tell whether the part is still waiting out its 3 seconds.
    /// </summary>
    private IEnumerator DestroyPartCoroutine()
    {
        destroyCoroutineIsRunning = true;
        yield return new WaitForSeconds(3.0f);
        DestroyPart();
        destroyCoroutineIsRunning = false;
    }
}
