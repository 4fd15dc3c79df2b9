// Stand-in for TextMeshPro (TMPro): a text component holds its text, font and size; no glyphs
// are laid out or drawn. Font assets are plain placeholders.
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject { }

    public abstract class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        private string textValue = "";

        public virtual string text
        {
            get { return textValue; }
            set
            {
                string before = textValue;
                textValue = value ?? "";
                if (textValue != before) TMPro_EventManager.TEXT_CHANGED_EVENT.Call(this);
            }
        }
        public TMP_FontAsset font { get; set; }
        private Material fontMaterialValue;
        // As in TMP, never null: a text without one gets its own material on first read.
        public Material fontMaterial
        {
            get { return fontMaterialValue ?? (fontMaterialValue = new Material((Shader)null) { name = "TMP Font Material (Instance)" }); }
            set { fontMaterialValue = value; }
        }
        public float fontSize { get; set; } = 36f;
        public bool enableAutoSizing { get; set; }
        public void ForceMeshUpdate() { TMPro_EventManager.TEXT_CHANGED_EVENT.Call(this); }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }

    /// <summary>A list of listeners called in order.</summary>
    public class FastAction<A>
    {
        private readonly System.Collections.Generic.List<System.Action<A>> listeners = new System.Collections.Generic.List<System.Action<A>>();

        public void Add(System.Action<A> rhs) { if (!listeners.Contains(rhs)) listeners.Add(rhs); }
        public void Remove(System.Action<A> rhs) { listeners.Remove(rhs); }
        public void Call(A a) { foreach (System.Action<A> l in listeners.ToArray()) l(a); }
    }

    public static class TMPro_EventManager
    {
        /// <summary>Raised with the text component when its text changes or its mesh is updated.</summary>
        public static readonly FastAction<Object> TEXT_CHANGED_EVENT = new FastAction<Object>();
    }

    public static class ShaderUtilities
    {
        public static readonly int ID_OutlineWidth = Material.Register("_OutlineWidth");
        public static readonly int ID_OutlineColor = Material.Register("_OutlineColor");
    }
}
