using UnityEngine;

public class TitleScreen_StageAnimation : MonoBehaviour
{
    [SerializeField] float thold = -70;
    [SerializeField] float speed;
    void Update()
    {
        // Moves along its own negative right axis each frame.
        transform.position += transform.right * -speed * Time.deltaTime;

        // Once x passes the threshold it jumps back by 70 - thold along its right axis, keeping
        // its height, depth and overshoot, looping the scenery.
        if (transform.position.x <= thold)
        {
            transform.position += transform.right * (70 - thold);
        }
    }
}
