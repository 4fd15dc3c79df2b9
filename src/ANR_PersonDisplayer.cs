/*
 * A seat icon whose flag and sprite the feedback controller toggles together.
 */
using UnityEngine;

[System.Serializable]
public class ANR_PersonDisplayer : MonoBehaviour
{
    public bool personThere;
    public SpriteRenderer rendo;
    private void Get()
    {
        rendo = GetComponent<SpriteRenderer>();
    }
}
