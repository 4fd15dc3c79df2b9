// Stand-in for Unity's scene render settings, Graphics.Blit, ScreenCapture and the stencil compare
// function (UnityEngine, UnityEngine.Rendering): they hold or record what is given; nothing is drawn or written.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1f);
        /// <summary>The scene's skybox material; the host or test may replace it.</summary>
        public static Material skybox { get; set; } = NewSkybox();

        private static Material NewSkybox() { return new Material((Shader)null) { name = "Skybox" }; }
        internal static void ResetState()
        {
            ambientLight = new Color(0.212f, 0.227f, 0.259f, 1f);
            skybox = NewSkybox();
        }
    }

    public struct BlitRecord
    {
        public Texture source;
        public RenderTexture dest;
        public Material material;
    }

    public static class Graphics
    {
        /// <summary>The host's part: every Blit, in order; no pixels are copied.</summary>
        public static List<BlitRecord> Blits { get; } = new List<BlitRecord>();

        public static void Blit(Texture source, RenderTexture dest) { Blit(source, dest, null); }
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            Blits.Add(new BlitRecord { source = source, dest = dest, material = mat });
        }
    }

    public static class ScreenCapture
    {
        /// <summary>The host's part: the paths asked for, in order; no file is written.</summary>
        public static List<string> Captures { get; } = new List<string>();

        public static void CaptureScreenshot(string filename) { Captures.Add(filename); }
    }
}

namespace UnityEngine.Rendering
{
    public enum CompareFunction { Disabled = 0, Never = 1, Less = 2, Equal = 3, LessEqual = 4, Greater = 5, NotEqual = 6, GreaterEqual = 7, Always = 8 }
}
