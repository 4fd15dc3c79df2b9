/*
 * Holds a passenger's destination, model and seat index, and on start plays a random animation if
 * its model is visible.
 */
using UnityEngine;

[System.Serializable]
public class ANR_Passenger : MonoBehaviour
{
    public ANR_Manager.StationsNames whereHeWannaGo;
    public GameObject mesh;

    [Space(10)]
    [SerializeField] private Animator anim;
    private string[] anims = new string[] { "A", "B", "C", "D", "F", "G", "H" };

    /// <summary>
    /// Seat icon index while aboard; -1 after leaving.
    /// </summary>
    public int sit;

    void Start()
    {
        if (!mesh.activeSelf)
        {
            return;
        }
        anim.Play(anims[Random.Range(0, anims.Length)]);
    }
}
