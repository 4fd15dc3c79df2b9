/*
 * Maps script names to localized text assets. Each MTR_Script entry holds one asset per language,
 * and GetScript picks the entry whose name matches exactly, then the asset at the configured
 * language index. GenerateScripts is an editor context-menu action that rebuilds allScripts from
 * the per-language arrays.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A named script with one asset per language, ordered as in GenerateScripts.
/// </summary>
[Serializable]
public class MTR_Script
{
    public string scriptName;
    [Space(5)] public TextAsset[] scripts;
}

public class MTR_ScriptHolder : MonoBehaviour
{
    [SerializeField] TextAsset[] allEnglish;   // index = script index
    [SerializeField] TextAsset[] allSpanish;
    [SerializeField] TextAsset[] allPortuguese;
    [SerializeField] TextAsset[] allDeutch;
    [SerializeField] TextAsset[] allFrench;
    [SerializeField] TextAsset[] allItalian;
    [SerializeField] TextAsset[] allJapanese;
    [SerializeField] TextAsset[] allKorean;
    [SerializeField] TextAsset[] allChineseSimp;
    [SerializeField] TextAsset[] allChineseTrad;
    [SerializeField] TextAsset[] allRussian;
    [SerializeField] TextAsset[] allUkranian;
    [Space(10)]
    [SerializeField] private MTR_Script[] allScripts;


    /// <summary>
    /// The configured language must be an index into scripts: in generated entries 0 is English
    /// through 11 Ukranian, following the locales list order.
    /// </summary>
    public TextAsset GetScript(string script)
    { 
        return Array.Find(allScripts, scripts=> scripts.scriptName==script).scripts[GM_ConfigSystem.instance.configFile.language];
    }
    
    /// <summary>
    /// The first entry of allScripts is the starting script.
    /// </summary>
    public string GetFirstScript()
    { 
       return allScripts[0].scriptName;
    }



    /// <summary>
    /// Replaces allScripts. Entry i takes name i and, from each language array, asset i, or null
    /// where that array is null or too short.
    /// </summary>
    [ContextMenu("Generate Scripts")]
    private void GenerateScripts()
    {
        // --- choose your canonical names (keep order as you want the editor list) ---
        string[] desiredNames = new string[] {
            "Intro", "Wake Up", "FirstComute", "FirstEncounter", "Rush",
            "FirstDay", "FailedEncounter", "SecondDay", "GoodPath",
            "BadPath", "Kill", "Save"
        };
        int desiredCount = desiredNames.Length;
        
        // --- build a list of locale arrays (null ones are skipped below) ---
        var locales = new List<TextAsset[]>()
        {
            allEnglish, allSpanish, allPortuguese, allDeutch, allFrench,
            allItalian, allJapanese, allKorean, allChineseSimp, allChineseTrad,
            allRussian, allUkranian
        };

        // compute maximum length among provided locales
        int maxAvailable = 0;
        // Null arrays are skipped when finding the longest array.
        foreach (var arr in locales)
            if (arr != null && arr.Length > maxAvailable)
                maxAvailable = arr.Length;

        // we will not create more entries than names available
        int finalCount = Mathf.Min(maxAvailable, desiredCount);

        allScripts = new MTR_Script[finalCount];

        // populate
        for (int i = 0; i < finalCount; i++)
        {
            MTR_Script s = new MTR_Script();
            s.scriptName = desiredNames[i];
            s.scripts = new TextAsset[locales.Count];

            for (int ls = 0; ls < locales.Count; ls++)
            {
                if (locales[ls] != null && i < locales[ls].Length)
                    s.scripts[ls] = locales[ls][i];
                else
                    s.scripts[ls] = null; // <- not generated / missing for this locale
            }

            allScripts[i] = s;
        }
    }
}
