/*
 * Keeps a world-space title fully transparent until an object tagged Trolley enters this trigger,
 * then raises its alpha to 1 over several frames.
 */
using UnityEngine;
using TMPro;

public class Terminus_FadeIn : MonoBehaviour
{
    [SerializeField] private TextMeshPro trolleyTitle;
    /// <summary>
    /// Set by the trigger and cleared once alpha reaches 1; Update does nothing while it is false.
    /// </summary>
    private bool dofader;
    void Start()
    {
        trolleyTitle.color = new Color(trolleyTitle.color.r, trolleyTitle.color.g, trolleyTitle.color.b, 0);
    }

    // Update is called once per frame
    void Update()
    {
        if (!dofader) { return; }

        var alpha = trolleyTitle.color.a;
            // At 0.35 alpha per second, a fade from 0 takes about 2.9 seconds; MoveTowards lands
            // exactly on 1, so the equality check below is eventually met.
            alpha = Mathf.MoveTowards(alpha, 1f, 0.35f * Time.deltaTime);
        trolleyTitle.color = new Color(trolleyTitle.color.r, trolleyTitle.color.g, trolleyTitle.color.b, alpha);

        if(alpha == 1) {  dofader = false; }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (dofader) { return; }

        if (!other.CompareTag("Trolley")) { return; }

        dofader = true;
    }
}
