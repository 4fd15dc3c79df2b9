using UnityEngine;

public class MeinFuture_CensorActivator : MonoBehaviour
{
    [SerializeField] private GameObject go;

    private void Start()
    {
        go.SetActive(false);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag != "Trolley") return;
        // Counts once: trigger callbacks reach a disabled component too, so the flag is checked.
        if (!enabled) return;
        enabled = false;

        go.SetActive(true);
        GM_PlayerData.instance.AddKillbaby();
    }
}
