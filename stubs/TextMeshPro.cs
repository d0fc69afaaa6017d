// Stand-in for TextMesh Pro (TMPro) and the Spine runtime (Spine.Unity): a label keeps its text;
// Obstacle.cs imports Spine.Unity and uses none of its types, so that namespace stays empty.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}

namespace Spine.Unity { }
