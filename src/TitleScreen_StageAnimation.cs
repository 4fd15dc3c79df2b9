using UnityEngine;

public class TitleScreen_StageAnimation : MonoBehaviour
{
    [SerializeField] float thold = -70;
    [SerializeField] float speed;
    void Update()
    {
        // Moves along its own negative right axis each frame.
        transform.position += transform.right * -speed * Time.deltaTime;

        // Once x passes the threshold it jumps to 70 units along its right axis, looping the
        // scenery.
        if (transform.position.x <= thold)
        {
            transform.position = transform.right * 70;
        }
    }
}
