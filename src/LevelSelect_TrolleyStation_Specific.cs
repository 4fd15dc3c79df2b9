using UnityEngine;

/// <summary>
/// Both methods are empty, so this component has no behaviour.
/// </summary>
public class LevelSelect_TrolleyStation_Specific : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
