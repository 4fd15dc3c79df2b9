/*
 * Starts the track whose name sits at musicIndex in the music master's track list when the scene
 * starts.
 */
using UnityEngine;

public class Music_Selector : MonoBehaviour
{
    [HideInInspector] public int musicIndex;

    public string[] GetSongNames()
    {
        return FindObjectOfType<GM_MusicMaster>().GetAllMusicTracksNames();
    }

    public void SetChanges(int newValue)
    {
        musicIndex = newValue;
    }

    private void Start()
    {
        // Indexes the name list directly, so musicIndex must fall within it.
        GM_MusicMaster.instance.SetSong(GetSongNames()[musicIndex]);
    }
}
