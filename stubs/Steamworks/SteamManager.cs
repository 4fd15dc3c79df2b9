// Stand-in for Steamworks.NET's SteamManager script: the stand-in Steam client (stubs/Steamworks)
// is always there, so Steam counts as initialised; every frame it hands over the call results.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized { get { return true; } }

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    private void Update()
    {
        SteamAPI.RunCallbacks();
    }
}
