// Stand-in for TextMeshPro (TMPro): a text component holds its text, font and size; no glyphs
// are laid out or drawn. Font assets are plain placeholders.
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject { }

    public enum TextAlignmentOptions { Left, Center, Right, Justified, TopLeft, Top, TopRight, BottomLeft, Bottom, BottomRight }

    public abstract class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        private string textValue = "";

        public virtual string text
        {
            get { return textValue; }
            set { textValue = value ?? ""; }
        }
        public TMP_FontAsset font { get; set; }
        public Material fontMaterial { get; set; }
        public Material fontSharedMaterial { get { return fontMaterial; } set { fontMaterial = value; } }
        public float fontSize { get; set; } = 36f;
        public bool enableAutoSizing { get; set; }
        public TextAlignmentOptions alignment { get; set; }
        public int maxVisibleCharacters { get; set; } = 99999;
        public void SetText(string value) { text = value; }
        public void ForceMeshUpdate() { }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
