/*
 * Each frame, unless stop is set, rotates the object around its local axes by rototation degrees
 * per second.
 */
using UnityEngine;

public class Animation_Rotation : MonoBehaviour
{
    public bool stop;

    [Space(20)]
    [SerializeField] private Vector3 rototation;

    private void Update()
    {
        if (stop)
            return;

        transform.Rotate(rototation * Time.deltaTime);
    }
}
