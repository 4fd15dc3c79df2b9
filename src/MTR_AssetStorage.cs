/*
 * Inspector-filled lookup tables that map names to character portrait data and stage background
 * sprites, searched by exact name match.
 */
using UnityEngine;

public class MTR_AssetStorage : MonoBehaviour
{
    [SerializeField] private MTR_AssetStorage_Character[] characters;
    [SerializeField] private MTR_AssetStorage_Stage[] stages;

    public MTR_AssetStorage_Character GetCharacterPortrait(string characterName)
    {
        return System.Array.Find(characters, chars => chars.charName == characterName);
    }

    public Sprite GetStageBackground(string stageName)
    {
        // An unmatched name yields null from Array.Find, so reading stageImage throws a
        // NullReferenceException; GetCharacterPortrait instead returns null to its caller.
        return System.Array.Find(stages, stage => stage.stageName == stageName).stageImage;
    }
}

[System.Serializable]
public class MTR_AssetStorage_Character
{
    public string charName;
    [Space(5)]
    public Sprite charPortrait;
    public Vector2 charSizes = Vector2.one;
}

[System.Serializable]
public class MTR_AssetStorage_Stage
{
    public string stageName;
    [Space(5)]
    public Sprite stageImage;
}
