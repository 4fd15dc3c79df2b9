/*
 * Drives the animator's "Speed" float from the trolley's current speed as a fraction of its speed
 * at Start, easing toward that fraction each frame with SmoothDamp.
 */
using UnityEngine;

public class Diferent_Pov_PineControllerer : MonoBehaviour
{
    #region VARIABLES

    [SerializeField] private Trolley_MovementAnimation trolley;
    [SerializeField] private Animator anim;

    string speedName = "Speed";
    [SerializeField] private float smooth;
    private float currentSpeed;
    private float speedVelocity;

    private float maxSpeed;

    #endregion

    #region METHODS

    private void Start()
    {
        // The speed at Start is the reference: a trolley at half this speed gives an animator
        // target of 0.5.
        maxSpeed = trolley.Speed;
    }

    private void Update()
    {
        float newSpeed = anim.GetFloat(speedName);
        float animSpeed = (trolley.Speed / maxSpeed);

        float _currentSpeed = Mathf.SmoothDamp(newSpeed, animSpeed, ref speedVelocity, smooth);
        anim.SetFloat(speedName, _currentSpeed);
    }

    #endregion

}
