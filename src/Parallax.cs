/*
 * Moves a background strip with the car and recycles its layer sprites so the background appears
 * endless.
 */
using UnityEngine;

public class Parallax : MonoBehaviour
{
    public Transform[] layers;
    public Transform cameraTransform;
    public Vector3 parallaxOffset = new Vector3(0, -1.5f, 10);
    public Vector3 parallaxSpeed;
    public float parallaxCameraOffset;
    private int leftIndex;
    private int rightIndex;
    private float backgroundSize;
    private Vector3 v3;
    private LevelController levelController;

    void Awake()
    {
        leftIndex = 0;
        rightIndex = layers.Length - 1;
        transform.position = new Vector3(cameraTransform.position.x + parallaxOffset.x, cameraTransform.position.y + parallaxOffset.y, parallaxOffset.z);
        // Every layer is treated as having the width of the first layer's sprite.
        backgroundSize = layers[0].GetComponent<SpriteRenderer>().bounds.size.x;
        levelController = GameObject.FindGameObjectWithTag("LevelController").GetComponent<LevelController>();
    }

    void Update()
    {
        // The position follows the car plus the offset, with x and y scaled by parallaxSpeed while
        // z stays as offset. For example, with car x 20, offset x 0 and speed x 0.5, the strip
        // sits at x 10.
        v3 = levelController.carController.transform.position + parallaxOffset;
        v3.x *= parallaxSpeed.x;
        v3.y *= parallaxSpeed.y;
        transform.position = v3;

        // When the camera passes within parallaxCameraOffset of the outer layer on one side, a
        // layer from the opposite side is moved over.
        if (cameraTransform.position.x < layers[leftIndex].transform.position.x + parallaxCameraOffset)
        {
            ScrollLeft();
        }

        if (cameraTransform.position.x > layers[rightIndex].transform.position.x - parallaxCameraOffset)
        {
            ScrollRight();
        }
    }

    /// <summary>
    /// Moves the rightmost layer one width to the left of the leftmost. With 3 layers, left 0 and
    /// right 2 become left 2 and right 1, wrapping below zero to the last index.
    /// </summary>
    private void ScrollLeft()
    {
        layers[rightIndex].position = new Vector3(layers[leftIndex].position.x - backgroundSize, layers[leftIndex].position.y, layers[leftIndex].position.z);
        leftIndex = rightIndex;
        rightIndex--;

        if (rightIndex < 0)
        {
            rightIndex = layers.Length - 1;
        }
    }

    /// <summary>
    /// Moves the leftmost layer one width to the right of the rightmost. With 3 layers, left 0 and
    /// right 2 become left 1 and right 0, wrapping at the array length.
    /// </summary>
    private void ScrollRight()
    {
        layers[leftIndex].position = new Vector3(layers[rightIndex].position.x + backgroundSize, layers[rightIndex].position.y, layers[rightIndex].position.z);
        rightIndex = leftIndex;
        leftIndex++;

        if (leftIndex == layers.Length)
        {
            leftIndex = 0;
        }
    }
}
