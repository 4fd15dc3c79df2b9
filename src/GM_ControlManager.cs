using UnityEngine;

/// <summary>
/// Reads the player's input once a frame for everyone else: the click of this frame and whether the
/// button is held.
/// </summary>
public class GM_ControlManager : MonoBehaviour
{
    public static GM_ControlManager instance;

    [HideInInspector] public bool controls_MouseClick;
    [HideInInspector] public bool controls_MouseClick_Hold;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else Destroy(gameObject);
    }

    private void Update()
    {
        controls_MouseClick = Input.GetMouseButtonDown(0);
        controls_MouseClick_Hold = Input.GetMouseButton(0);
    }
}
