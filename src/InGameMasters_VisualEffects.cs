/*
 * Paints random ink splats on named paint surfaces in the stage. Callers pass a surface key and a
 * coordinate. Each paint first randomizes the shared brush's texture, rotation and scale, then
 * routes to the matching canvas, unless an override canvas has been set. Brush color is black, or
 * white when the config reports inverted colors. That color is refreshed through the I_ColorSet
 * callback while the component is registered with the config system.
 */
using UnityEngine;


public class InGameMasters_VisualEffects : MonoBehaviour, I_ColorSet
{

    public static InGameMasters_VisualEffects instance;

    [SerializeField] Es.InkPainter.InkCanvas trolley;

    [SerializeField] Es.InkPainter.InkCanvas floorA;
    [SerializeField] Es.InkPainter.InkCanvas floorB;
    [SerializeField] Es.InkPainter.InkCanvas floorC;
    [SerializeField] Es.InkPainter.InkCanvas floorD;

    [SerializeField] Es.InkPainter.InkCanvas humanA;
    [SerializeField] Es.InkPainter.InkCanvas humanB;



    [Space(20)]
    [SerializeField] Es.InkPainter.Brush brush;
    [SerializeField] Texture[] brushes;
    [Space(10)]
    [SerializeField] Texture[] brushesInverted;


    /// <summary>
    /// When not null, PaintInkCanvas sends every splat here regardless of the key; passing null to
    /// SetOverridenCanvas restores routing by key.
    /// </summary>
    Es.InkPainter.InkCanvas overridenCanvas;

    private void Start()
    {
        instance = this;


        brush.Color = GM_ConfigSystem.instance.GetIfInverted() ? Color.white : Color.black;
    }

    /// <summary>
    /// Registration happens in OnEnable, which runs before Start, so GM_ConfigSystem.instance must
    /// already exist when this object is enabled.
    /// </summary>
    private void OnEnable()
    {
        GM_ConfigSystem.instance.EnterColorList(this);
    }

    private void OnDisable()
    {
        GM_ConfigSystem.instance.ExitColorList(this);
    }

    public void SetOverridenCanvas(Es.InkPainter.InkCanvas overridenCanvas)
    {
        this.overridenCanvas = overridenCanvas;
    }

    public void PaintInkCanvas(string canvasToPaint, Vector2 coordinate)
    {

        RandomizeBrush();

        if (overridenCanvas != null)
        {
            overridenCanvas.PaintUVDirect(brush, coordinate, null);
            return;
        }
        // Keys are matched exactly and case-sensitively; an unknown key paints nothing, though the
        // brush has already been randomized.
        switch (canvasToPaint)
        {
            case "Trolley":

                if (trolley != null)
                    trolley.PaintUVDirect(brush, coordinate);

                break;
            case "Canvas_A":

                if (floorA != null)
                    floorA.PaintUVDirect(brush, coordinate);

                break;
            case "Canvas_B":

                if (floorB != null)
                    floorB.PaintUVDirect(brush, coordinate);

                break;
            case "Canvas_C":

                if (floorC != null)
                    floorC.PaintUVDirect(brush, coordinate);

                break;
            case "Canvas_D":

                if (floorD != null)
                    floorD.PaintUVDirect(brush, coordinate);

                break;
            case "Human_A":
                // Human surfaces overwrite the randomized scale with a larger one, 0.1 to 0.25
                // instead of 0.02 to 0.05; the value stays on the shared brush until the next
                // RandomizeBrush.
                brush.Scale = UnityEngine.Random.Range(0.1f, 0.25f);
                humanA.PaintUVDirect(brush, coordinate);

                break;
            case "Human_B":

                brush.Scale = UnityEngine.Random.Range(0.1f, 0.25f);
                humanB.PaintUVDirect(brush, coordinate);

                break;
            default:
                break;
        }

    }
    public void PaintInkCanvasPoint(string canvasToPaint, Vector2 coordinate)
    {

        RandomizeBrush();
        // Uses the same keys as PaintInkCanvas, but calls Paint instead of PaintUVDirect and
        // ignores the override canvas.
        switch (canvasToPaint)
        {
            case "Trolley":

                trolley.Paint(brush, coordinate);
                break;
            case "Canvas_A":

                floorA.Paint(brush, coordinate);

                break;
            case "Canvas_B":

                floorB.Paint(brush, coordinate);

                break;
            case "Canvas_C":

                floorC.Paint(brush, coordinate);

                break;
            case "Canvas_D":

                floorD.Paint(brush, coordinate);

                break;
            case "Human_A":

                humanA.Paint(brush, coordinate);

                break;
            case "Human_B":

                humanB.Paint(brush, coordinate);

                break;
            default:
                break;
        }
    }

    void RandomizeBrush()
    {
        // The integer Range excludes its upper bound, so every texture can be picked. The inverted
        // array is indexed by the length of brushes, so it needs at least as many entries.
        brush.BrushTexture = GM_ConfigSystem.instance.GetIfInverted() ? brushesInverted[UnityEngine.Random.Range(0, brushes.Length)] : brushes[UnityEngine.Random.Range(0, brushes.Length)];
        brush.RotateAngle = UnityEngine.Random.Range(0f, 180f);
        brush.Scale = UnityEngine.Random.Range(0.02f, 0.05f);

    }

    void I_ColorSet.SetColor(Color color)
    {
        // The passed color is ignored; only the inverted setting decides between white and black,
        // matching Start.
        brush.Color = GM_ConfigSystem.instance.GetIfInverted() ? Color.white : Color.black;
    }
}
