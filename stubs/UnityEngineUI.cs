// Stand-in for Unity's UI (UnityEngine.UI): images and texts keep their values; nothing is drawn.
using System.Collections;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = new Color(1, 1, 1, 1);

        /// <summary>Moves the alpha to the target over the duration, in unscaled time when asked.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            StopAllCoroutines();
            StartCoroutine(Fade(alpha, duration, ignoreTimeScale));
        }

        IEnumerator Fade(float alpha, float duration, bool ignoreTimeScale)
        {
            float from = color.a;
            for (float t = 0; t < duration; t += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime)
            {
                color.a = from + (alpha - from) * t / duration;
                yield return null;
            }
            color.a = alpha;
        }
    }

    public class Image : Graphic
    {
        public float fillAmount = 1f;
    }

    public class Text : Graphic
    {
        public string text;
    }
}
