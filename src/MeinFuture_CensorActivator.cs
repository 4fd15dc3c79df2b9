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

        go.SetActive(true);
        // Counts once per trolley entry; nothing here stops a repeated entry from counting again.
        GM_PlayerData.instance.AddKillbaby();
    }
}
