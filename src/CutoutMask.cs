using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An Image that draws outside its mask.
/// </summary>
public class CutoutMask : Image
{
    public override Material materialForRendering
    {
        get
        {
            // Each read builds a new Material copy.
            var mat = new Material(base.materialForRendering);
            // NotEqual draws only where the stencil differs from the reference, which is the
            // opposite of a normal Mask child.
            mat.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
            return mat;
        }
    }
}
