/*
 * When the trolley enters this trigger, opens one randomly chosen page from pages and then
 * disables the component, so this happens once.
 */
using UnityEngine;

public class NeedfulPeople_PageLoader : MonoBehaviour
{
    [SerializeField] private string[] pages;

    private void OnTriggerEnter(Collider col)
    {
        if (col.transform.tag != "Trolley") return;
        // Trigger callbacks reach a disabled component too, so the flag is checked here.
        if (!this.enabled) return;

        LoadADonationPage();

        this.enabled = false;
    }

    private void LoadADonationPage()
    {        
        // The int form of Random.Range excludes its maximum, so the index runs from 0 to
        // pages.Length - 1.
        Application.OpenURL(pages[Random.Range(0, pages.Length)]);
    }

    [ContextMenu("TESTEO LOCO")]
    private void TESTEOLOCO()
    {
        for (int i = 0; i < pages.Length; i++)
        {
            Application.OpenURL(pages[i]);
        }
    }
}
