// Stand-in for the InkPainter package (Es.InkPainter): the canvas records each paint; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Es.InkPainter
{
    [Serializable]
    public class Brush
    {
        public Brush() { }

        public Texture BrushTexture { get; set; }
        public float Scale { get; set; } = 0.1f;
        public float RotateAngle { get; set; }
        public Color Color { get; set; } = Color.white;
    }

    /// <summary>One paint: the brush's settings at the time, and where (a world position or a UV).</summary>
    public struct PaintRecord
    {
        public Color color;
        public float scale;
        public float rotateAngle;
        public Texture brushTexture;
        public bool byUV;
        public Vector3 worldPosition;
        public Vector2 uv;
    }

    public class InkCanvas : MonoBehaviour
    {
        private readonly List<PaintRecord> paints = new List<PaintRecord>();

        /// <summary>The paints since the last ResetPaint, in order.</summary>
        public IReadOnlyList<PaintRecord> Paints { get { return paints; } }

        public bool Paint(Brush brush, Vector3 worldPos)
        {
            paints.Add(Record(brush, false, worldPos, Vector2.zero));
            return true;
        }
        // The third parameter is Func<PaintSet, bool> in the package; the game only passes null.
        public bool PaintUVDirect(Brush brush, Vector2 uv, Func<RenderTexture, bool> materialSelector = null)
        {
            paints.Add(Record(brush, true, Vector3.zero, uv));
            return true;
        }
        public void ResetPaint() { paints.Clear(); }

        private static PaintRecord Record(Brush brush, bool byUV, Vector3 worldPos, Vector2 uv)
        {
            return new PaintRecord
            {
                color = brush.Color, scale = brush.Scale, rotateAngle = brush.RotateAngle,
                brushTexture = brush.BrushTexture, byUV = byUV, worldPosition = worldPos, uv = uv
            };
        }
    }
}
