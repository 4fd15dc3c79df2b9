/*
 * Tilts this object toward the mouse each frame while the level is in play.
 */
using UnityEngine;

public class PetLove_DeviceMove : MonoBehaviour
{
    [SerializeField] private float rotationAmount = 5;

    private Vector2 roto;
    private void Update()
    {
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame)
        {
            return;
        }

        roto = GetNormalizedMousePosition();
        // Each axis maps to -1..1 across the screen. With the default 5, the mouse at the right
        // edge gives x = 1 and a Y rotation of -5 degrees, and at screen center there is no tilt.
        transform.rotation = Quaternion.Euler(new Vector3(rotationAmount * -roto.y, rotationAmount * -roto.x, 0));
    }

    private Vector2 GetNormalizedMousePosition()
    {
        var mousePosition = (Vector2)Input.mousePosition;
        var normalizedX = mousePosition.x / Screen.width;
        var normalizedY = mousePosition.y / Screen.height;

        normalizedX = normalizedX * 2 - 1;
        normalizedY = normalizedY * 2 - 1;

        return new Vector2(normalizedX, normalizedY);
    }
}
