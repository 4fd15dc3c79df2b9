/*
 * Exposes one serialized Euler rotation in the Inspector; the class has no behaviour of its own.
 */
using UnityEngine;

public class SceneViewCameraChanges : MonoBehaviour
{
    [SerializeField] private Vector3 eulerRot;
}
