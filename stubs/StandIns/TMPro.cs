// Stand-in for TextMesh Pro: the UI text component and its alignment.
using UnityEngine;

namespace TMPro
{
    public enum TextAlignmentOptions { Center }

    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text;
        public float fontSize;
        public TextAlignmentOptions alignment;
        public Vector4 margin;

        public float alpha
        {
            get => color.a;
            set => color.a = value;
        }
    }
}
