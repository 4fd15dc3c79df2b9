// Stand-in for Steamworks.NET's SteamManager script: the stand-in Steam client (stubs/Steamworks)
// is always there, so Steam counts as initialised.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized { get { return true; } }
}
