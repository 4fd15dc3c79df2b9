/*
 * Paints wet marks onto ink canvases through one shared brush, and resets the stage canvases and
 * puddles. Awake publishes the static instance that drops call. After each paint the brush
 * texture, angle and scale are randomized again, so consecutive marks differ. The inverted flag
 * from the config system picks the brush color and texture set, and the component sits in the
 * config system's color list while enabled.
 */
using Es.InkPainter;
using System;
using UnityEngine;

public class Wet_CanvasManager : MonoBehaviour, I_ColorSet
{
    public static Wet_CanvasManager instance;

    [SerializeField]
    private Brush brush;

    [Space(5)]
    [SerializeField]
    private Texture[] brushes;

    [SerializeField]
    private Texture[] brushesInverted;

    [Space(5)]
    [SerializeField]
    private InkCanvas[] stageCanvases;

    [Space(20)]
    [SerializeField]
    private InkCanvas[] canvases;

    [SerializeField]
    private Wet_Puddle[] puddles;

    [SerializeField]
    private float humanBrushSize = 0.2f;

    private void Awake()
    {
      instance = this;
    }

   
  
    


    private void Start()
    {
        RandomizeBrush();
    }

    /// <summary>
    /// The canvas is matched by exact GameObject name. Array.Find returns null when no name
    /// matches, and then nothing is painted and the brush is not randomized again.
    /// </summary>
    public void WetCharacter(string wetable, Vector2 cordinate,bool isHuman)
    {

        InkCanvas p = Array.Find(canvases, c => c.gameObject.name == wetable);
        
        if (p == null) { return; }

        // This override lasts for one paint only, because RandomizeBrush sets the scale back into
        // 0.0125 to 0.025 afterwards.
        if (isHuman)
        {
            brush.Scale = humanBrushSize;
        }

        p.PaintUVDirect(brush, cordinate, null);

        RandomizeBrush();
    }

    /// <summary>
    /// Only the stageCanvases array is cleared, not canvases, and every listed puddle is restarted.
    /// ContextMenu lets this run from the inspector.
    /// </summary>
    [ContextMenu("RESETEITOR")]
    public void ResetStageWetness() 
    {
        foreach (InkCanvas p in stageCanvases) 
        {
            p.ResetPaint();
        }

        foreach (Wet_Puddle p in puddles)
        {
            p.RestartPudle();
        }
    }

    #region  I_COLORSET

        /// <summary>
        /// The incoming color is ignored; the brush becomes white when inverted and black
        /// otherwise.
        /// </summary>
        void I_ColorSet.SetColor(Color color)
        {
            brush.Color = GM_ConfigSystem.instance.GetIfInverted() ? Color.white : Color.black;
        }
    #endregion

    private void OnEnable()
    {
        GM_ConfigSystem.instance.EnterColorList(this);
        brush.Color = GM_ConfigSystem.instance.GetIfInverted() ? Color.white : Color.black;
        // Random.Range with ints excludes its max, so every texture of either array can be picked.
        brush.BrushTexture = GM_ConfigSystem.instance.GetIfInverted() ? brushesInverted[UnityEngine.Random.Range(0, brushesInverted.Length)] : brushes[UnityEngine.Random.Range(0, brushes.Length)];
    }

    private void OnDisable()
    {
        GM_ConfigSystem.instance.ExitColorList(this);
    }

    /// <summary>
    /// Reads the inverted flag each time, so a change in the flag affects the next mark.
    /// </summary>
    private void RandomizeBrush() 
    {
        brush.BrushTexture = GM_ConfigSystem.instance.GetIfInverted() ? brushesInverted[UnityEngine.Random.Range(0, brushesInverted.Length)] : brushes[UnityEngine.Random.Range(0, brushes.Length)];
        brush.RotateAngle = UnityEngine.Random.Range(0f, 180f);
        brush.Scale = UnityEngine.Random.Range(0.0125f, 0.025f);
    }
}
