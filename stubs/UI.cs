// Stand-ins for TextMesh Pro's text and Unity UI's Image and Button: they hold what the game sets, and the
// host reads it. A Button's onClick holds what the scene wires to it.
namespace TMPro
{
    public class TMP_Text : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour
    {
        public System.Action onClick;
    }
}
