/*
 * Handles a patient box that can be saved, highlighted on hover or smashed by the trolley.
 * SavePatient plays a celebration and hides the outline. The mouse handlers show the outline only
 * while the game is unpaused and the patient is alive, unsaved and not being moved. SetMove swaps
 * the object's layer while it is carried. A trolley trigger replaces the model with loose pieces,
 * tells TTC_Manager to stop this patient and lose the stage, and the dead flag then blocks every
 * other method.
 */
using UnityEngine;

public class TTC_PatientWaiting : MonoBehaviour
{
    //Save State
    [HideInInspector]
    public bool savedAlready;
    private bool dead;
    private bool beingMoved;

    //For Animation
    [SerializeField] private Animator anim;
    [SerializeField] private Renderer rendo;
    [SerializeField] private string animToPlay = "A";
    private string baseName = "Celebration";
    private string linePropertyName = "_OutlineWidth";
    private float lineSize = 0.35f;
    /// <summary>
    /// Filled in Start and restored by SetMove(false), so Start must run before that call or the
    /// object returns to layer 0.
    /// </summary>
    private LayerMask ogLayer;

    //When Hit by a train, this shit explodes.
    [Space(15)][Header("- MURDER -")]
    [SerializeField] private Transform crashOrigin;
    [SerializeField] private Collider collision;
    [SerializeField] private GameObject fullCube;
    [SerializeField] private GameObject human;
    [SerializeField] private ParticleSystem particles;
    [SerializeField] private Rigidbody[] pieces;
    [Space(10)][SerializeField] private Sound_SoundPlayer sound;

    private void Start()
    {
        ogLayer = this.gameObject.layer;
    }

    public void SavePatient()
    {
        if (dead) {

            return;
        }

        if (savedAlready) {

            return;
        }

        savedAlready = true;
        // The clip name is joined from its parts, so the default fields give "Celebration_A".
        anim.Play(baseName + "_" + animToPlay);
        // Material slot 1 carries the outline, and width 0 hides it. Once saved, OnMouseExit no
        // longer touches it.
        rendo.materials[1].SetFloat(linePropertyName, 0f);
    }

    #region Setters
    public void SetMove(bool beingMove)
    {
        if (dead) {

            return;
        }

        beingMoved = beingMove;
        // While it is moved, the object sits on layer 0, Unity's Default layer.
        this.gameObject.layer = beingMove ? 0 : ogLayer.value;
    }
    #endregion

    #region Mouse Stuff
    private void OnMouseEnter()
    {
        if (GM_PauseR.instance.pauseState != GM_PauseR.PauseState.Unpaused) {

            return;
        }

        if (dead) {

            return;
        }

        if (savedAlready) {

            return;
        }

        if (beingMoved) {

            return;
        }
        rendo.materials[1].SetFloat(linePropertyName, lineSize);
        Sound_SoundPlayer.instance.Play("Stage_Hoover");
    }

    private void OnMouseExit()
    {
        if (savedAlready) {

            return;
        }
        rendo.materials[1].SetFloat(linePropertyName, 0f);
    }
    #endregion

    #region MURDER
    private void OnTriggerEnter(Collider col)
    {
        if (col.transform.tag == "Trolley") {

            //Stop Movement Of This Guy
            TTC_Manager.instance.StopMovement(this);
            // From here on, SavePatient, SetMove and OnMouseEnter return at once.
            dead = true;

            //Turn Off Original Mesh & Turn On All Atorn Up Parts
            collision.enabled = false;
            fullCube.gameObject.SetActive(false);
            human.gameObject.SetActive(false);
            foreach (var piece in pieces) {

                piece.gameObject.SetActive(true);
                // Each piece is pushed from crashOrigin with force 100, radius 9 and an upward
                // modifier of 1.1.
                piece.AddExplosionForce(100, crashOrigin.position, 9, 1.1f);
            }

            //Make the VFX and Audio
            CameraFollow.instance.DoShakeCamera();
            particles.Play();
            sound.Play("Box");
            sound.Play("Dead");
            sound.Play("Hit");

            //Make Lose State
            TTC_Manager.instance.LoseStage();
        }
    }
    #endregion
}
