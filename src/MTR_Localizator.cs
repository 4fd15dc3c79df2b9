using UnityEngine;

public class MTR_NameLocalizator : MonoBehaviour
{
    [SerializeField] private MTR_NameHolder[] characters;

    /// <summary>
    /// Return the name corresponding in the correct language
    /// </summary>
    /// <param name="name">Name to find replacing parameter</param>
    /// <returns>Right name in the index of the name used</returns>
    public string GetRightName(string name)
    {
        // Each TextAsset line is one language, in config language order. An unknown name, or a
        // language index past the last line, throws.
        string result = System.Array.Find(characters, chars => chars.name == name).rightNames.text.Split('\n')[GM_ConfigSystem.instance.configFile.language];
        return result;
    }
}

[System.Serializable]
public class MTR_NameHolder
{
    public string name;
    public TextAsset rightNames;
}
