/*
 * Configures a stage in the inspector: its name, a hidden index and the stage names its inaction
 * and action outcomes unlock, chosen with DropdownMenu fields.
 */
using UnityEngine;

[System.Serializable]
public class StageLoadInfo
{
    public string stageName;
    [HideInInspector] public int placeInArray;

    public string[] GetStageNames()
    {
        // Returns the loader's stage names, or a one-entry placeholder list when no GM_SceneLoader
        // is in the scene.
        GM_SceneLoader loader = GameObject.FindObjectOfType<GM_SceneLoader>();

        if (loader != null)
        {
            return loader.GetAllStagesNames();
        }
        string[] noStagesFoundMessage = new string[1];
        noStagesFoundMessage[0] = "No Stages Found";
        return noStagesFoundMessage;
    }

    [Space(10)]
    [DropdownMenu]
    public string inaction_Unlocks = "ToSet";

    [DropdownMenu]
    public string action_Unlocks = "ToSet";
}
