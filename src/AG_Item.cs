using UnityEngine;

/// <summary>
/// Something the player can shoot in the on-rails shooter: a healing item gives back health, a
/// treasure gives score. Each works once.
/// </summary>
public class AG_Item : MonoBehaviour
{
    private enum ItemType
    {
        Healing, Treasure
    }

    [SerializeField] private ItemType type;

    public void DoItemThing()
    {
        if (type == ItemType.Healing)
        {
            AG_Manager.instance.Update_Health(AG_Manager.instance.healingItem);
            AG_ScoreManager.instance.Score_healtItemUsed();
        }
        else AG_Manager.instance.Update_Score(AG_Manager.instance.treasureScore);
        gameObject.SetActive(false);
    }
}
