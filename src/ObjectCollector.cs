/*
 * Deactivates any object entering its trigger whose layer is 11 or 17.
 */
using UnityEngine;

public class ObjectCollector : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer.Equals(11) || collision.gameObject.layer.Equals(17))
        {
            // Inactive objects count as free in ObjectPooler, so pooled objects deactivated here
            // become reusable.
            collision.gameObject.SetActive(false);
        }
    }
}
