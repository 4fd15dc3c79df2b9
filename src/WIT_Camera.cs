/*
 * Pans an orthographic camera over the ground when the mouse nears the screen edges, keeping the
 * visible area inside a box collider. Update turns the mouse's viewport position into a flat
 * direction, offsets a logical target by it, and accepts the move only if all four view corners,
 * projected onto the collider's top plane, fall inside its XZ footprint. If the full move fails,
 * it tries the x component alone, then the z component alone. The real transform eases toward the
 * target with SmoothDamp. ChangeBounds swaps the collider and snaps position, target and velocity
 * together, so no easing carries over.
 */
using UnityEngine;

public class WIT_Camera : MonoBehaviour {   
    [Header("Camera Settings")]
    [SerializeField]
    private Camera cam;

    [Header("Movement Bounds")]
    [SerializeField]
    private BoxCollider movementBounds;

    [SerializeField]
    private float baseMoveSpeed = 10f;

    [SerializeField]
    private float edgeThreshold = 0.1f; // Dead zone around the screen center

    private Vector3 startPosition;
    /// <summary>
    /// Logical camera position that edge scrolling edits; the transform only follows it through
    /// SmoothDamp.
    /// </summary>
    private Vector3 targetPosition;
    /// <summary>
    /// Running state owned by SmoothDamp; it is zeroed wherever the camera is snapped, so no
    /// leftover speed drifts it.
    /// </summary>
    private Vector3 velocity = Vector3.zero;

    //********************************* *********************************
    //********************************* *********************************
    void Start() {
        startPosition = cam.transform.position;
        targetPosition = cam.transform.position;
    }
    void Update() {
        // Unless both the level flow and the stage are InGame, the camera is pinned to its target
        // (for example during map fades).
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame||WIT_StageManager.instance.state!=WIT_StageManager.GameStates.InGame) {
            cam.transform.position = targetPosition;
            velocity = Vector3.zero;
            return;
        }

        if (movementBounds == null) return;

        float effectiveSpeed = baseMoveSpeed;
        Vector3 mouseDir = GetMouseEdgeDirection();
        float strength = mouseDir.magnitude;


        if (strength > 0f) {
            // Strength is also folded into mouseDir, so speed grows with its square: strength 0.75
            // at baseMoveSpeed 10 gives 0.5625 × 10 = 5.625 units per second.
            Vector3 moveVec = mouseDir * effectiveSpeed * strength * Time.deltaTime;
            Vector3 proposedPos = targetPosition + moveVec;

            if (IsProjectedViewInsideBounds(proposedPos)) {
                targetPosition = proposedPos;
            }
            else {
                // Try moving along a single axis instead
                Vector3 xMove = new Vector3(moveVec.x, 0f, moveVec.z == 0 ? moveVec.z : 0f);
                proposedPos = targetPosition + xMove;
                if (IsProjectedViewInsideBounds(proposedPos)) {
                    targetPosition = proposedPos;
                }
                else {
                    // Likewise keeps only the z part, letting the camera slide along an edge it is
                    // pressed against.
                    Vector3 zMove = new Vector3(moveVec.x == 0 ? moveVec.x : 0f, 0f, moveVec.z);
                    proposedPos = targetPosition + zMove;
                    if (IsProjectedViewInsideBounds(proposedPos)) {
                        targetPosition = proposedPos;
                    }
                }
            }
        }

        // Eases toward the target with a 0.15-second smoothing time.
        cam.transform.position = Vector3.SmoothDamp(cam.transform.position, targetPosition, ref velocity, 0.15f);
    }
    /// <summary>
    /// Example with edgeThreshold 0.1 and the mouse at viewport (0.9, 0.5): offset is (0.4, 0), the
    /// part beyond the dead zone is 0.3, scaled by 0.3 / 0.4 to 0.75, giving 0.75 along the flat
    /// right axis.
    /// </summary>
    private Vector3 GetMouseEdgeDirection() {
        Vector3 mousePos = cam.ScreenToViewportPoint(Input.mousePosition);
        Vector2 mousePosXZ = new Vector2(mousePos.x, mousePos.y);
        Vector2 center = new Vector2(0.5f, 0.5f);
        Vector2 offset = mousePosXZ - center;

        Vector2 moveDir = Vector2.zero;
        float borderThreshold = edgeThreshold;

        if (Mathf.Abs(offset.x) > borderThreshold)
            moveDir.x = offset.x - Mathf.Sign(offset.x) * borderThreshold;

        if (Mathf.Abs(offset.y) > borderThreshold)
            moveDir.y = offset.y - Mathf.Sign(offset.y) * borderThreshold;

        // Maps the span from the dead-zone edge to the screen edge (0.4 here) onto a strength of
        // 0..1 while keeping the direction.
        moveDir = moveDir.normalized * Mathf.Clamp01(moveDir.magnitude / (0.5f - borderThreshold));

        return GetFlatRight() * moveDir.x + GetFlatForward() * moveDir.y;
    }
    private Vector3 GetFlatForward() {
        Vector3 forward = cam.transform.forward;
        // Dropping y keeps the pan on the horizontal plane even though the camera is tilted.
        forward.y = 0f;
        return forward.normalized;
    }
    private Vector3 GetFlatRight() {
        Vector3 right = cam.transform.right;
        right.y = 0f;
        return right.normalized;
    }
    /// <summary>
    /// Needs an orthographic camera, because the corners come from orthographicSize and aspect.
    /// </summary>
    private bool IsProjectedViewInsideBounds(Vector3 proposedPos) {
        float vertExtent = cam.orthographicSize;
        float horzExtent = vertExtent * cam.aspect;

        Vector3 cameraUp = cam.transform.up;
        Vector3 cameraRight = cam.transform.right;
        Vector3 cameraForward = cam.transform.forward;

        Vector3[] corners = new Vector3[4];
        corners[0] = proposedPos + cameraRight * horzExtent + cameraUp * vertExtent;
        corners[1] = proposedPos - cameraRight * horzExtent + cameraUp * vertExtent;
        corners[2] = proposedPos + cameraRight * horzExtent - cameraUp * vertExtent;
        corners[3] = proposedPos - cameraRight * horzExtent - cameraUp * vertExtent;

        // The top face of the collider serves as the ground plane the view is tested against.
        float groundY = movementBounds.bounds.max.y;

        for (int i = 0; i < 4; i++) {
            // Each corner is pushed along the view axis until it meets that plane, which finds the
            // ground point seen at that corner of the screen.
            Vector3 projected = ProjectOntoYPlane(corners[i], -cameraForward, groundY);
            if (!IsPointInsideBoxXZ(projected, movementBounds.bounds)) {
                return false;
            }
        }

        return true;
    }
    private Vector3 ProjectOntoYPlane(Vector3 origin, Vector3 direction, float y) {
        // Needs a view direction with a nonzero y, that is, a camera that is not looking exactly
        // horizontally.
        float t = (y - origin.y) / direction.y;
        return origin + direction * t;
    }
    private bool IsPointInsideBoxXZ(Vector3 point, Bounds bounds) {
        return point.x >= bounds.min.x && point.x <= bounds.max.x &&
               point.z >= bounds.min.z && point.z <= bounds.max.z;
    }
 
    //*** *** *** ***    
    public void ChangeBounds(BoxCollider newBounds,Vector3 newCamPos) {
        movementBounds = newBounds;
        cam.transform.position=newCamPos;
        targetPosition = newCamPos;
        velocity = Vector3.zero;
    }
    /// <summary>
    /// Aims at the centre of the bounds, keeping the current height.
    /// </summary>
    private void CenterCamera() {
        Bounds bounds = movementBounds.bounds;
        Vector3 desiredTarget = new Vector3(
            bounds.center.x,
            cam.transform.position.y,
            bounds.center.z
        );

        targetPosition = desiredTarget;

        if (IsProjectedViewInsideBounds(desiredTarget)) {
            cam.transform.position = desiredTarget;
            return;
        }

        // Try moving slightly in a grid pattern to find a valid position
        for (int x = -50; x <= 50; x++) {
            for (int z = -50; z <= 50; z++) {
                Vector3 offset = new Vector3(x * 0.1f, 0f, z * 0.1f);
                Vector3 testPos = desiredTarget + offset;

                if (IsProjectedViewInsideBounds(testPos)) {
                    cam.transform.position = testPos;
                    targetPosition = testPos;
                    return;
                }
            }
        }
    }    
}
