/*
 * Asset pairing one tuit's text data with its image.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Tuit", menuName = "LevelSpecific/Tuit", order = 1)]
public class TimeKiller_TuitInfo : ScriptableObject
{
    public TextAsset tuitData;
    public Sprite tuitImage;
}
