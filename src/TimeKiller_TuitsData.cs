/*
 * Builds the phone feed. It shuffles the profile pictures and the three emotion groups of tuit
 * text assets, then interleaves the groups so no group appears more than twice in a row. It
 * instantiates one card per result, fills it from parsed text with a font chosen by the configured
 * language, stacks each card under the previous one, and hands the list to the phone explorer.
 * Profile pictures and media images are looked up by name in inspector arrays, with a random
 * profile picture as the fallback.
 */
using System;
using UnityEngine;
using Random = System.Random;

public class TimeKiller_TuitsData : MonoBehaviour
{
    [SerializeField] private TimeKiller_PhoneExplorer explorer;
    [SerializeField] private TimeKiller_Phone_TUIT tuit_Template;
    
    [Space(5)]
    [SerializeField] private Transform tuitPlace;
    [SerializeField] private RectTransform top;
    [SerializeField] private RectTransform bottom;

    [Space(20)] 
    [SerializeField] private Sprite[] tuitFunType;
    [SerializeField] private Sprite[] tuiterRandomProfilePics;
    [SerializeField] private TimeKiller_TuitProfilePics[] tuiterProfilePics;
    
    [SerializeField] private TimeKiller_TuitMedia[] tuitMedia;

    [Space(20)]
    [SerializeField] private TextAsset[] funTuits;
    [SerializeField] private TextAsset[] anxietyTuits;
    [SerializeField] private TextAsset[] shameTuits;

    private TextAsset[] finalTuits;
    private TimeKiller_Phone_TUIT currentTuit;
    private TimeKiller_Phone_TUIT previusTuit;

    
    [Space(20)]
    [SerializeField] private TMPro.TMP_FontAsset allmostall;
    [SerializeField] private TMPro.TMP_FontAsset japanese;
    [SerializeField] private TMPro.TMP_FontAsset korean;
    [SerializeField] private TMPro.TMP_FontAsset chinese_s;
    [SerializeField] private TMPro.TMP_FontAsset chinese_t;
    [SerializeField] private TMPro.TMP_FontAsset russian;
    
    #region SHUFFLER
    
    [Space(50)]
    private static Random rng = new Random();

    public void BuildAllTuits()
    {
        var tuits = new System.Collections.Generic.List<TimeKiller_Phone_TUIT>();
        // Shuffling happens in place, so these inspector arrays are reordered on each build.
        ArrayShuffler(tuiterRandomProfilePics);
        ArrayShuffler(funTuits);
        ArrayShuffler(anxietyTuits);
        ArrayShuffler(shameTuits);
        
        // Fills finalTuits, which the loop below reads.
        CombineTuits();
        
        var font = allmostall;
        var actualLanguage = GM_ConfigSystem.instance.configFile.language;
        switch (actualLanguage)
        {
            // Language indexes 6 to 9 select the japanese, korean, chinese_s and chinese_t fonts;
            // any other value uses allmostall.
            case 6:
                font = japanese;
                break;
            case 7:
                font = korean;
                break;
            case 8:
                font = chinese_s;
                break;
            case 9:
                font = chinese_t;
                break;
            default:
                font = allmostall;
                break;
        }

        for (int i = 0; i < finalTuits.Length; i++)
        {
            // The previous card is kept so the new one can be placed at its bottom marker.
            previusTuit = currentTuit;
            currentTuit = Instantiate(tuit_Template, tuitPlace);
            currentTuit.gameObject.name = "Tuit" + i;
            
            // The parsed array is read as emotion, user name, text and picture name, at indexes 0
            // to 3.
            var tuitInfo = GM_LanguageTextFeeder.GetTuitAndUser(finalTuits[i]);
            // If parsing fails, Enum.TryParse leaves the default enum value, so index 0 of
            // tuitFunType is used.
            TryGetEnum(tuitInfo[0], out TimeKiller_EmotionManager.TimeKiller_TuitEmotions emotion);

            var index = (int) emotion;

            currentTuit.BuildTuit(tuitInfo[1],
                GetIfTuitHaveUniqueProfilePic(tuitInfo[1], i),
                tuitInfo[2],
                GetIfTuitGonnaGetImage(tuitInfo[3]),
                emotion,
                tuitFunType[index],
                font);
            
            //Tutit Position
            currentTuit.SetTuitPosition(i == 0 ? top.position : previusTuit.GetBottomPosition());

            tuits.Add(currentTuit);
        }
        
        // Cards are passed in build order, from top to bottom.
        explorer.GiveValuesToScroller(tuits.ToArray());
    }

    private static void ArrayShuffler<T>(T[] array)
    {
        // Fisher–Yates shuffle: going from the end, each position swaps with a random index at or
        // before it. Example: for 3 items, i=2 picks from 0 to 2, then i=1 picks from 0 to 1.
        for (var i = array.Length - 1; i > 0; i--)
        {
            var randomIndex = rng.Next(i + 1);
            (array[i], array[randomIndex]) = (array[randomIndex], array[i]);
        }
    }
    
    #endregion

    #region COMBINE TUITS

    /// <summary>
    /// This method combines all tuits, loaded in the inspector and combine them.
    /// This avoids alot of Tuits in a row and disposes them from emotion.
    /// </summary>

    private void CombineTuits()
    {
            var combineTuits = new System.Collections.Generic.List<TextAsset>();

            //Well will clone the lists, so we dont lose the data on the editor.
            var cloneFun = new System.Collections.Generic.List<TextAsset>(funTuits);
            var cloneAnxiety = new System.Collections.Generic.List<TextAsset>(anxietyTuits);
            var cloneShame = new System.Collections.Generic.List<TextAsset>(shameTuits);
            
            // This dictionary will contain the clone lists, so we can access them with the strings.
            var tuitLists = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<TextAsset>>
            {
                { "fun", cloneFun },
                { "anxiety", cloneAnxiety },
                { "shame", cloneShame }
            };

            var lastGroup = "";
            var repeatCount = 0;

            // Each round adds one tuit from a randomly chosen group that still has tuits.
            while (cloneFun.Count > 0 || cloneAnxiety.Count > 0 || cloneShame.Count > 0)
            {
                //Will string the available lists
                var availableGroups = new System.Collections.Generic.List<string>();
                
                foreach (var key in tuitLists.Keys)
                {
                    if (tuitLists[key].Count > 0)
                    {
                        // This prevents the same group from repeating more than twice in a row
                        if (lastGroup == key && repeatCount >= 2)
                        {
                            continue;
                        }
                        
                        availableGroups.Add(key);
                    }
                }
                
                // This happens when only the group just used twice still has tuits; its remaining
                // tuits are left out of the feed.
                if (availableGroups.Count == 0)
                {
                    // If no unused Tuits are available, we break the cycle.
                    break;
                }

                //Get a group, and access that info
                var selectedGroup = availableGroups[UnityEngine.Random.Range(0, availableGroups.Count)];
                var selectedList = tuitLists[selectedGroup];

                // Add the first available Tuit from the selected group
                combineTuits.Add(selectedList[0]);
                selectedList.RemoveAt(0);

                // Update consecutive count
                if (selectedGroup == lastGroup)
                {
                    // Example: picking fun and then fun again gives a repeatCount of 2, so fun is
                    // skipped next round. Picking anxiety then resets the count to 1.
                    repeatCount++;
                }
                else
                {
                    lastGroup = selectedGroup;
                    repeatCount = 1;
                }
            }
            
            // finalTuits keeps the order in which tuits were picked.
            finalTuits = combineTuits.ToArray();
    }
    
    #endregion

    private bool TryGetEnum<T>(string value, out T result) where T : struct
    {
        return Enum.TryParse(value, true, out result);
    }

    private Sprite GetIfTuitGonnaGetImage(string pictureName)
    {
        // Array.Find returns null when no media name matches, which leaves the card without a
        // picture and gives it the picture-less layout.
        var search = Array.Find(tuitMedia, tm => tm.mediaName == pictureName);
        
        return search == null ? null : search.mediaImage;
    }

    private Sprite GetIfTuitHaveUniqueProfilePic(string tuiterName, int tuiterIndex)
    {
        var search = Array.Find(tuiterProfilePics, tpp => tpp.profileName == tuiterName);

        // With no named match, the fallback uses the card's index, so tuiterRandomProfilePics
        // needs an entry for each tuit index that lacks a unique picture.
        return search == null ? tuiterRandomProfilePics[tuiterIndex] : search.profileImage;
    }
    
    
}

/// <summary>
/// Name-to-sprite pair for tuit pictures, matched against the picture name in the tuit data.
/// </summary>
[Serializable]
class TimeKiller_TuitMedia
{
    public string mediaName;
    public Sprite mediaImage;
    
}

/// <summary>
/// Name-to-sprite pair for profile pictures that replace the random one for a given user name.
/// </summary>
[Serializable]
class TimeKiller_TuitProfilePics
{
    public string profileName;
    public Sprite profileImage;
    
}
