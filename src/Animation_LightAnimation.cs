/*
 * Each frame, adds increaseSpeed times deltaTime to this object's Euler angles, which spins it at
 * that many degrees per second on each axis.
 */
using UnityEngine;

public class Animation_LightAnimation : MonoBehaviour
{
    [SerializeField] private Vector3 increaseSpeed;

    private void Update()
    {
        Vector3 euler = transform.eulerAngles;
        euler += increaseSpeed * Time.deltaTime;
        transform.eulerAngles = euler;
    }
}
