using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An Image that draws outside its mask.
/// </summary>
public class CutoutMask : Image
{
    private Material lastCopy;

    public override Material materialForRendering
    {
        get
        {
            // Each read builds a new Material copy; the one of the read before is destroyed.
            if (lastCopy != null) { Destroy(lastCopy); }
            var mat = new Material(base.materialForRendering);
            lastCopy = mat;
            // NotEqual draws only where the stencil differs from the reference, which is the
            // opposite of a normal Mask child.
            mat.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
            return mat;
        }
    }
}
