/*
 * Drives one person through idle, grabbed and wet states. Wet_HumanGrabber calls Grab and Release.
 * Wet_Drop calls GotWet, which fires the extra event, makes the grabber let go and fixes the state
 * at Wet, after which further grabs, releases and wettings are ignored. While the person is
 * grabbed, Update gives the Animator a smoothed heading angle and a normalized speed taken from
 * movement between frames.
 */
using UnityEngine;
using UnityEngine.Events;

public class Wet_Human : MonoBehaviour
{
    private enum State
    {
        idle,
        Grabed,
        Wet
    }

    [Header("State")]
    [Space(5)]
    [SerializeField]
    private State state;

    [SerializeField]
    private Collider col;

    [Space(10)]
    [Header("Personality")]
    [Space(5)]
    [SerializeField]
    private Animator anim;

    [SerializeField]
    private string idleAnim;

    [SerializeField]
    private string wetAnim = "Wet";

    [SerializeField]
    private string grabedAnim = "Grabbed";

    [Space(5)]
    [SerializeField]
    private Sound_SoundPlayer soundPlayer;

    [Space(3)]
    [SerializeField]
    private string grab_Sound = "Grabbed";

    [SerializeField]
    private string drop_Sound = "Dropped";

    [Space(3)]
    [SerializeField]
    private string wet_Sound = "Wet";

    #region GRAB, ANIMATOR VALUES AND HUMANITY

    /// <summary>
    /// These names must match float parameters on the Animator controller.
    /// </summary>
    private string angleName = "Angle";

    private string speedName = "Speed";

    private float angle;

    private float speed;

    private float smoothTime = 0.2f;

    /// <summary>
    /// A speed of 3.5 units per second maps to a full Speed value of 1.
    /// </summary>
    private float maxSpeed = 3.5f;

    private float angleVelocity;

    private float speedVelocity;

    /// <summary>
    /// Holds the position from the last grabbed frame; movement deltas are measured from it.
    /// </summary>
    private Vector3 previousPosition;

    #endregion

    #region EXTRAS

    [Space(10)]
    [Header("Extras")]
    [Space(5)]
    [SerializeField]
    private UnityEvent extraAction;

    #endregion

    private void Start()
    {
       if (anim != null) { anim.Play(idleAnim); }
       previousPosition = this.transform.position;
    }

    #region EXTERNAL ACTIONS

        /// <summary>
        /// Returns false for a wet person, so the grabber stays Idle. Otherwise it asks the stage
        /// manager to resume trolley movement, turns off the collider while the person is held, and
        /// reports success.
        /// </summary>
        public bool Grab()
        {

            if (state == State.Wet) { return false; }

            Wet_StageManager.instance.TrolleyControl_ResumeMovement();


            if (anim != null)
            {
                anim.Play(grabedAnim); 
            }

            soundPlayer.Play(grab_Sound);
            col.enabled = false;
            state = State.Grabed;
       
            return true;
        }

        public void Release() 
        {
            if (state == State.Wet) { return; }

            // Moving the baseline to the drop spot makes the next grab measure movement from here
            // instead of from an older position.
            previousPosition = this.transform.position;
            col.enabled = true;

            if (anim != null)
            {
             anim.Play(idleAnim);
            }

            soundPlayer.Play(drop_Sound);

           state = State.idle;
        }

        /// <summary>
        /// ReleaseIfSelf runs before the state changes. That path clears the grabber's reference
        /// without calling Release, so no drop sound or idle animation plays.
        /// </summary>
        public void GotWet() 
        {
            if (state == State.Wet) { return; }

            extraAction.Invoke();
            Wet_HumanGrabber.instance.ReleaseIfSelf(this);
            state = State.Wet;
            if (anim != null)
            {
                anim.Play(wetAnim);
            }

            soundPlayer.Play(wet_Sound);
        
        }

        /// <summary>
        /// Sets Wet without the event, animation or sound, so Grab, Release and GotWet all return
        /// early from then on.
        /// </summary>
        public void SetAsUnGrabbable()
        {
           state = State.Wet;
        }
    #endregion

    #region LOGIC
    /// <summary>
    /// Only the grabbed state has per-frame work.
    /// </summary>
    private void Update()
    {
        switch (state) 
        {
            case State.Grabed:
                GrabbedState();
                break;
        }
    }

    private void GrabbedState() 
    {
            // Without an Animator the method returns before previousPosition is updated.
            if (anim == null) { return; }
            Vector3 delta = this.transform.position - previousPosition;

            // Compute target angle toward velocity direction
            float targetAngle = Vector3.SignedAngle(this.transform.forward, delta, Vector3.up);

            // Smooth angle from current to target
            angle = Mathf.SmoothDampAngle(angle, targetAngle, ref angleVelocity, smoothTime);
            // Wraps the angle into the range -180 to 180; for example, 190 becomes -170.
            angle = Mathf.DeltaAngle(0f, angle);

            // Compute normalized speed
            float rawSpeed = Mathf.Clamp01(delta.magnitude / Time.deltaTime / maxSpeed);
            // For the raw speed above: 0.035 units in a 0.02 s frame is 1.75 units per second, and
            // 1.75 divided by 3.5 is 0.5, which is then eased over smoothTime.
            speed = Mathf.SmoothDamp(speed, rawSpeed, ref speedVelocity, smoothTime);

            // Set values to Animator
            anim.SetFloat(angleName, angle);
            anim.SetFloat(speedName, speed);

            // Update last position
            previousPosition = this.transform.position;
    }

    #endregion
}
