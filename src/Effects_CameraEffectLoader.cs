/*
 * Runs this camera's rendered image through effectMaterial, or copies it unchanged when none is
 * assigned.
 */
using UnityEngine;

public class Effects_CameraEffectLoader : MonoBehaviour
{
    public Material effectMaterial;

    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {

        if (effectMaterial != null)
        {
            Graphics.Blit(src, dest, effectMaterial);
        }
        else
        {
            Graphics.Blit(src, dest);
        }
    }
}
