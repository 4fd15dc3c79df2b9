using UnityEngine;

public class NeedfulPeople_PageLoader : MonoBehaviour
{
    [SerializeField] private string[] pages;

    /// <summary>
    /// Opens one random page the first time the trolley enters.
    /// </summary>
    private void OnTriggerEnter(Collider col)
    {
        if (col.transform.tag != "Trolley") return;

        LoadADonationPage();

        // Disabling the component alone may not stop OnTriggerEnter callbacks from running.
        this.enabled = false;
    }

    private void LoadADonationPage()
    {        
        // The int overload of Random.Range excludes the maximum, so every index is valid; an empty
        // array throws here.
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
