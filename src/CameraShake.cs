/*
 * Shakes the assigned camera around the local pose cached in Start. Coroutines add Perlin-noise
 * offsets each frame, scaled by the magnitude and by the damper curve over normalized time, and
 * put the base pose back when the time runs out. ShakeCamera is the public entry point: it stops
 * any running shake and starts the rotation shake again from the cached rotation, so a repeated
 * call never builds on a pose that is already shaken. Start must run before ShakeCamera, or the
 * cached rotation will not hold the camera's real pose.
 */
using System.Collections;
using UnityEngine;

public class CameraShake : MonoBehaviour {

    public Camera mainCamera;

    private Vector3 originalPos;
    private Quaternion originalRot;

    //Values
    public float duration               = 2f;
    public float speed                  = 20f;
    public float magnitude              = 2f;

    //Animationcurve
    public AnimationCurve damper        = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.9f, 0.33f, -2f, -2f), new Keyframe(1f, 0f, -5.65f, -5.65f));

    void Start()
    {
        // These cached values are the base that every shake offsets from and returns to at the
        // end.
        originalPos                     = mainCamera.transform.localPosition;
        originalRot                     = mainCamera.transform.localRotation;

    }

    public void ShakeCamera() {

        // Stopping first keeps a single shake running; otherwise two coroutines would both write
        // the camera rotation each frame.
        StopAllCoroutines();
        StartCoroutine(ShakeRotation(mainCamera.transform, originalRot, duration, speed, magnitude, damper));
    }

    private IEnumerator ShakePosition(Transform transform, Vector3 originalPosition, float duration, float speed, float magnitude, AnimationCurve damper = null)
    {
        var elapsed = 0f;
        while (elapsed < duration)
        {
            elapsed                     += Time.deltaTime;
            var damperedMag             = damper != null ? damper.Evaluate(elapsed / duration) * magnitude : magnitude;
            // Perlin noise lies roughly between 0 and 1, so subtracting half the magnitude centres
            // the offset on zero: with magnitude 2 and a damper value of 1, the offset stays
            // roughly between -1 and 1.
            var x                       = Mathf.PerlinNoise(Time.time * speed, 0f) * damperedMag - damperedMag / 2f;
            var y                       = Mathf.PerlinNoise(0f, Time.time * speed) * damperedMag - damperedMag / 2f;
            transform.localPosition     = new Vector3(originalPosition.x + x, originalPosition.y + y, originalPosition.z);

            yield return null;
        }

        transform.localPosition = originalPosition;

    }

    private IEnumerator ShakeRotation(Transform transform, Quaternion originalRotation, float duration, float speed, float magnitude, AnimationCurve damper = null)
    {
        var originalEuler               = originalRotation.eulerAngles;

        var elapsed = 0f;
        while (elapsed < duration)
        {
            elapsed                     += Time.deltaTime;
            // Normalized time runs from 0 to 1. The default damper gives full strength at 0, one
            // third at 0.9 and zero at 1, so the shake fades out before the pose is restored.
            var damperedMag             = damper != null ? damper.Evaluate(elapsed / duration) * magnitude : magnitude;
            var x                       = 0f;
            // Yaw and roll read different noise samples and the roll runs at half the rate, so the
            // two axes do not move in step; the pitch stays at its original angle.
            var y                       = Mathf.PerlinNoise(0f, Time.time * speed) * damperedMag - damperedMag / 2f;
            var z                       = Mathf.PerlinNoise(0.5f, Time.time * speed * 0.5f) * damperedMag - damperedMag / 2f;

            mainCamera.transform.localRotation = Quaternion.Euler(new Vector3(originalEuler.x + x, originalEuler.y + y, originalEuler.z + z));

            yield return null;
        }

        mainCamera.transform.localRotation = originalRotation;
    }

    private IEnumerator ShakeCameraProjection(Camera camera, float duration, float speed, float magnitude, AnimationCurve damper = null)
    {

        var elapsed = 0f;
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            var damperedMag = damper != null ? damper.Evaluate(elapsed / duration) * magnitude : magnitude;
            var x = Mathf.PerlinNoise(Time.time * speed, 0f) * damperedMag - damperedMag / 2f;
            var y = Mathf.PerlinNoise(0f, Time.time * speed) * damperedMag - damperedMag / 2f;

            // Gives the height of the view at the near plane. For example, a near plane of 0.3
            // with a 60 degree field of view gives 2 * 0.3 * tan(30°) ≈ 0.346, and the width
            // scales that by the aspect ratio.
            var frustrumHeight = 2 * camera.nearClipPlane * Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
            var frustrumWidth = frustrumHeight * camera.aspect;

            // Dividing the offset by half the near-plane size turns it into normalized device
            // units, so the shear terms shift the image without moving the camera transform.
            var mat = camera.projectionMatrix;

            // https://en.wikipedia.org/wiki/Oblique_projection
            mat[0, 2] = 2 * x / frustrumWidth;
            mat[1, 2] = 2 * y / frustrumHeight;

            camera.projectionMatrix = mat;

            yield return null;
        }

        // Returns the camera to the matrix Unity derives from its field of view and clip planes,
        // which removes the shear.
        camera.ResetProjectionMatrix();
    }

}
