/*
 * A selectable shell for the cat game. Hovering shows an outline through the second material's
 * _OutlineWidth, and clicking reports the shell's post-deal index to the stage manager. The
 * collider that allows both stays off until TurnOnOffInteractions enables it. When the trolley
 * hits the shell, the shell disappears and reports the crash, and also the cat if gotTheCat is
 * set.
 */
using UnityEngine;

public class CatInTheShell_Shell : MonoBehaviour
{
    public bool gotTheCat;
    
    [Space(20)]
    [SerializeField] private Renderer rendo;
    [SerializeField] private BoxCollider col;

    //HELPED VALUES
    [HideInInspector] public int shellIndexAfterDeal;
    [HideInInspector] public Transform currentTarget;
    private string linePropertyName = "_OutlineWidth";
    private float lineSize = 0.35f;
    [HideInInspector] public float startDelay;
    [HideInInspector] public float sideStart;
    [HideInInspector] public float sideTarget;
    [HideInInspector] public bool selectionAlreadyMade;


    private void Start()
    {
        col.enabled = false;
    }
    private void OnMouseEnter()
    {
        if (GM_PauseR.instance.pauseState != GM_PauseR.PauseState.Unpaused) return;
        if (selectionAlreadyMade) return;
        // The renderer needs at least two materials, the second carrying the outline property.
        rendo.materials[1].SetFloat(linePropertyName, lineSize);

        Sound_SoundPlayer.instance.Play("Stage_Hoover");
    }
    private void OnMouseExit()
    {
        // Unlike hover and click, clearing the outline is not blocked by pause.
        if (selectionAlreadyMade) return;
        rendo.materials[1].SetFloat(linePropertyName, 0);
    }
    private void OnMouseDown()
    {
        if (GM_PauseR.instance.pauseState != GM_PauseR.PauseState.Unpaused) return;
        if (selectionAlreadyMade) return;
        // The index comes from the dealer's sort by X, not from the shell's slot in the dealer's
        // array.
        CatInTheShell_StageManager.instance.SendPlayerShellChoice(shellIndexAfterDeal);
        rendo.materials[1].SetFloat(linePropertyName, 0);
    }

    public void TurnOnOffInteractions(bool turnOn)
    {
        rendo.materials[1].SetFloat(linePropertyName, 0);
        col.enabled = turnOn;
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.transform.tag == "Trolley")
        {
            // The crash is reported before the cat check, so every shell hit reports a crash, and
            // the cat only when this shell holds it.
            gameObject.SetActive(false);
            CatInTheShell_StageManager.instance.TrainRunOverShell(transform.position);
            if (!gotTheCat) return;
            CatInTheShell_StageManager.instance.TrainRunOverCat(transform.position);
        }

    }

}
