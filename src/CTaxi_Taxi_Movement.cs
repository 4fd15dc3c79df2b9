using UnityEngine;

/// <summary>
/// Arcade car physics driven from outside each physics step; fields are tuned in the inspector.
/// </summary>
public class CTaxi_Taxi_Movement : MonoBehaviour
{
    private Rigidbody rb;

    [Header("Movement Settings")]
    [Space(20)]
    [SerializeField] private float acceleration = 500f;
    [SerializeField] private float maxSpeed = 50f;
    [SerializeField] private float steering = 15f;
    [SerializeField] private float driftFactor = 0.95f;

    [Space(10)]
    [Header("Feedbacks")]
    [Space(20)]
    [SerializeField] private Transform taxiBody;
    [SerializeField] private Transform[] frontWheels;

    [Space(10)]
    [Header("GroundDetect")]
    [Space(20)]
    [SerializeField] private Transform groundDetect;
    [SerializeField] private LayerMask groundMask;
    private bool onGround;

    [Space(20)]
    [SerializeField] private AudioSource soundo;
    [SerializeField] private AnimationCurve volumeCurve;
    [SerializeField] private AnimationCurve volumePitchCurve;

    void Start()
    {
        // componentes.
        rb = GetComponent<Rigidbody>();
        // centro de massa mais baixo. (evitar capotamento)
        rb.centerOfMass = new Vector3(0, -0.5f, 0);
    }

    public void Taxi_Movement(float moveInput, float turnInput)
    {
        Vector3 carForward = transform.forward;
        // Force is only added below maxSpeed, so the car never accelerates past it, though
        // momentum can keep it faster.
        if (rb.velocity.magnitude < maxSpeed)
        {
            // andar pro lado que der - W ou S (moveInput = ... positivo ou negativo.)
            carForward.y = 0f;
            // Flattened so a tilted car does not push itself into or away from the ground.
            carForward.Normalize();
            Vector3 handleAcel = carForward * moveInput * acceleration;
            rb.AddForce(handleAcel, ForceMode.Acceleration);
        }
        if (rb.velocity.magnitude > 0.1f)
        {
            // virar para o lado que der - A ou D (turnInput = ... positivo ou negativo.) 
            // trocar o lado da virada pode acontecer ao trocar o lado do movimento. (W->S : de frente->de ré)
            float turnDirection = Mathf.Sign(Vector3.Dot(rb.velocity, transform.forward));  // + ou -
            // Uses fixedDeltaTime, so it must be called from FixedUpdate; steering 15 with full
            // input turns 0.3 degrees per 0.02 s step.
            float handleTurn = turnInput * steering * Time.fixedDeltaTime * turnDirection;
            Quaternion applyTurn = Quaternion.Euler(0f, handleTurn, 0f);
            rb.MoveRotation(rb.rotation * applyTurn);
        }

        Vector3 speed = rb.velocity;
        Vector3 sideDirection = transform.right;
        // carForward may already be flat from the branch above; flattening twice leaves it
        // unchanged.
        carForward.y = 0;
        sideDirection.y = 0;
        carForward.Normalize();
        sideDirection.Normalize();
        Vector3 velFlat = new Vector3(speed.x, 0, speed.z);    // não da pra ter nem cima nem baixo.

        // retirar todo vetor que não for frente ou andar lateral
        Vector3 forwBck = carForward * Vector3.Dot(velFlat, carForward);
        Vector3 sideways = sideDirection * Vector3.Dot(velFlat, sideDirection);
        // Keeps forward speed whole and scales side slip by driftFactor each step; at 0.95 a 10
        // m/s slide drops to 9.5.
        Vector3 applyDamper = forwBck + sideways * driftFactor; 
        // Vertical speed is kept apart so gravity and jumps are untouched.
        rb.velocity = new Vector3(applyDamper.x, speed.y, applyDamper.z);

        // Body lean grows with speed: full steering at maxSpeed leans 1.5 degrees.
        taxiBody.localEulerAngles = Vector3.forward * steering * turnInput * 0.1f
                                        * (rb.velocity.magnitude / maxSpeed);
        foreach (var wheel in frontWheels)
        {
            // Wheels turn half the steering value: 7.5 degrees at full input.
            wheel.localEulerAngles = Vector3.up * steering * turnInput * 0.5f;
        }
    }
    // se o carro estiver sem DIRECIONAIS
    public bool Taxi_Deacelerate(float turnInput)
    {
        // Removes up to 1 m/s of speed per call, in every direction including falling.
        rb.velocity = Vector3.MoveTowards(rb.velocity, Vector3.zero, 1f);
        taxiBody.localEulerAngles = Vector3.forward * steering * turnInput * 0.1f * (rb.velocity.magnitude / maxSpeed);
        foreach (var wheel in frontWheels)
        {
            wheel.localEulerAngles = Vector3.up * steering * turnInput * 0.5f;
        }
        // True once the car is slow enough to count as stopped.
        return rb.velocity.magnitude <= 0.1f;
    }
    public void Taxi_DeadStop()
    {
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        taxiBody.localEulerAngles = Vector3.forward * steering * 0f;
        foreach (var wheel in frontWheels)
        {
            wheel.localEulerAngles = Vector3.up * steering * 0f;
        }
    }


    // sustentar o carro no chão dependendo da curva.
    public void GetIfOnGround()
    {
        // Ground counts only within 1 unit below the detector, ignoring triggers.
        onGround = Physics.Raycast(groundDetect.position,
                                   groundDetect.up * -1, out var info,
                                   1,
                                   groundMask, QueryTriggerInteraction.Ignore);

    }
    public void BetterFall()
    {
        // se estiver no chão...
        if (onGround) return;
        // sustentar o carro no chão...
        rb.velocity += Vector3.up * Physics.gravity.y * 0.5f * Time.fixedDeltaTime;
    }


    // som do carro conforme a velocidade.
    public void CarSound()
    {
        // Speed is a 0 to 1 fraction of maxSpeed for the curves, and can pass 1 when momentum
        // exceeds it.
        float speedValue = rb.velocity.magnitude / maxSpeed;
        soundo.volume = volumeCurve.Evaluate(speedValue);
        soundo.pitch = volumePitchCurve.Evaluate(speedValue);
    }
    public float GetSpeed()
    {
        return rb.velocity.magnitude / maxSpeed;
    }
}
