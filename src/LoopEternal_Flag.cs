/*
 * Slides the flag between two anchor points as movement goes from 0 to 1, and swaps in flagTexture
 * once movement reaches 1.
 */
using UnityEngine;

public class LoopEternal_Flag : MonoBehaviour
{
    [SerializeField] private Renderer flagRender;
    [SerializeField] private Texture flagTexture;


    [Space(20)]
    [SerializeField] private Transform flagToMove;
    [SerializeField] private Transform[] flagPositions;

    public void GetMovement(float movement)
    {
        // Vector3.Lerp clamps movement to 0..1, so values above 1 leave the flag at
        // flagPositions[1].
        flagToMove.position = Vector3.Lerp(flagPositions[0].position, flagPositions[1].position, movement);

        if (movement >= 1.0f)
        {
            flagRender.material.mainTexture = flagTexture;
        }
    }
}
