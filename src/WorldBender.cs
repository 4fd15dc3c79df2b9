using UnityEngine;


[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class WorldBender : MonoBehaviour
{
    [SerializeField]
    private Shader bendShader;
    private Material bendMat;

    void OnRenderImage(RenderTexture src, RenderTexture dest) {
        // The material is created on the first render, in edit mode too because of
        // ExecuteInEditMode.
        if (bendMat == null) {
            bendMat = new Material(bendShader);
        }

        bendMat.SetFloat("_BendAmount", bendAmount);
        Graphics.Blit(src, dest, bendMat);
    }

    // The material is released when the component stops; the next render makes it again.
    void OnDisable() {
        if (bendMat != null) DestroyImmediate(bendMat);
    }

    /// <summary>
    /// Range limits only the inspector slider; code can still set any value.
    /// </summary>
    [Range(0, 0.5f)]
    public float bendAmount = 0.1f;
}
