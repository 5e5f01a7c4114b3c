// Stand-in for UnityEngine.UI: the graphic base with its colour, the image with its fill, and the raycaster.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Filled }
        public enum FillMethod { Horizontal }
        public enum OriginHorizontal { Left }

        public Sprite sprite;
        public Type type;
        public FillMethod fillMethod;
        public int fillOrigin;
        public float fillAmount = 1;
    }

    public class GraphicRaycaster : MonoBehaviour { }
}
