using UnityEngine;

/// <summary>
/// Holds every card of the collection (inspector data): its portrait and its localised texts, by
/// card number. Only the first instance survives and persists across scenes.
/// </summary>
public class GM_PhillomonDataBase : MonoBehaviour
{
    public static GM_PhillomonDataBase instance;

    [SerializeField] private PhilomonCardData[] cards;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else Destroy(gameObject);
    }

    /// <summary>
    /// Cards are numbered from 1, as the gallery shows them.
    /// </summary>
    public PhilomonCardData GetCardData(int cardID)
    {
        return cards[cardID - 1];
    }
}
