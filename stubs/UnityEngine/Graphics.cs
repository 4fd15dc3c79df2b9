// Stand-in for Unity's scene render settings, Graphics.Blit, ScreenCapture and the stencil compare
// function (UnityEngine, UnityEngine.Rendering): the render settings hold what is set on them;
// nothing is drawn or written.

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

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { Blit(source, dest, null); }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename) { }
    }
}

namespace UnityEngine.Rendering
{
    public enum CompareFunction { Disabled = 0, Never = 1, Less = 2, Equal = 3, LessEqual = 4, Greater = 5, NotEqual = 6, GreaterEqual = 7, Always = 8 }
}
