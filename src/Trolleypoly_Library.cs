/*
 * Holds the level's building and upgrade definitions as inspector-filled arrays and serves them by
 * ID or as whole arrays. Setup_Library_Language fills each entry's hidden text fields from its own
 * language asset, keeping gameplay numbers apart from wording. Two context-menu tools help tune
 * data in the editor: one derives upgrade costs and requirements from building base costs, and the
 * other logs a rough total spend for the win goal.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

public class Trolleypoly_Library : MonoBehaviour
{
    public static Trolleypoly_Library instance;
    [Header("LIBRARY")] 
    [Space(10)]
    [Header("Buildings")]
    [Space(10)]
    [SerializeField] private TrolleyPoly_Library_Buildings[] allBuildings;
    [Space(10)]
    [Header("Upgrades")]
    [Space(5)]
    [SerializeField] private TrolleyPoly_Library_Upgrade_Building[] upgrade_Buildings;
    /// <summary>
    /// Indexed by an upgrade's slot within its building's group of three: the multiplier on the
    /// building's base cost, and the number of buildings needed.
    /// </summary>
    private float[] multiplyPerUpgradeLevel = { 10f, 100f, 500f };
    private float[] neededPerUpgradeLevel = { 10f, 50f, 100f };
    
    void Awake()
    {
        instance = this;
    }

    public void Setup_Library_Language()
    {
        //we go over all types to automate a little the process of one language per type. It means, if the language is changed, the gameplay will be unchanged.
        //buildings start.
        for (int i = 0; i < allBuildings.Length; i++)
        {
            // Each building's language asset must give name, flavour text and two production
            // phrases in that order; a shorter array throws when indexed.
            string[] texts = GM_LanguageTextFeeder.GetLevelSpecificItemDescriptions(allBuildings[i].languageData); 
            allBuildings[i].building_Name = texts[0];
            allBuildings[i].building_FlavourText = texts[1];
            allBuildings[i].building_Produce_A = texts[2];
            allBuildings[i].building_Produce_B = texts[3];
        }
        //upgrades buildings
        for (int i = 0; i < upgrade_Buildings.Length; i++)
        {
            // Upgrade assets supply name, flavour text and description in that order.
            string[] texts = GM_LanguageTextFeeder.GetLevelSpecificItemDescriptions( upgrade_Buildings[i].languageData); 
            upgrade_Buildings[i].upgrade_Name = texts[0];
            upgrade_Buildings[i].upgrade_FlavourText = texts[1];
            upgrade_Buildings[i].upgrade_Description = texts[2];
        }
    }

    public TrolleyPoly_Library_Buildings GetData_Buildings(string id)
    {
        // Array.Find returns null when no entry has the ID.
        return Array.Find(allBuildings, build => build.building_ID == id);
    }
    
    public TrolleyPoly_Library_Upgrade_Building Get_Data_Upgrade_Building(string id)
    {
        return Array.Find(upgrade_Buildings, build => build.upgade_ID == id);
    }

    public TrolleyPoly_Library_Buildings[] GetAllData_Buildings()
    {
        return allBuildings;
    }
    public TrolleyPoly_Library_Upgrade_Building[] GetAllData_UpgradesBuildings()
    {
        return upgrade_Buildings;
    }

    [ContextMenu("-UPGRADE CALCULATOR -")]
    public void SetUpgradeStuff()
    {
        //each three exists by building, because it needs at least, 10, 50, 100 buildings.
        for (int i = 0; i < upgrade_Buildings.Length; i++)
        {
            // Upgrades are read as three per building in building order: entry 7 maps to building
            // 2, slot 1, so it costs 100 times that building's base cost and needs 50 owned.
            int building = i / 3; 
            int spot = i % 3;

            //fist upgrade
            upgrade_Buildings[i].upgrade_Cost = allBuildings[building].building_baseCost * multiplyPerUpgradeLevel[spot];
            upgrade_Buildings[i].upgrade_buildingsOwnedRequeriment = neededPerUpgradeLevel[spot];
        }
    }

    [ContextMenu(" --Get the win value-- ")]
    void CalcularWin()
    {
        double total = 0;
        foreach (var building in allBuildings)
        {
            // Prices each building at base cost times 1.15^50, about 1083.7, then adds every
            // upgrade's cost; the sum is only logged.
            total += building.building_baseCost * Mathf.Pow(1.15f, 50);
        }

        foreach (var upgrade in upgrade_Buildings)
        {
            total += upgrade.upgrade_Cost;
        }
        
        Debug.Log(total);
    }
}

/// <summary>
/// Static definition of one building; the fields hidden from the inspector are filled from
/// languageData at runtime.
/// </summary>
[Serializable]
public class TrolleyPoly_Library_Buildings
{
    public string building_ID;
    //main money requeriment.
    public float building_baseCost; 
    [Space(10)]
    //building requeriment: if you want one building to be requeriment of other
    public string building_BuildingRequeriment; 
    public int building_BuildingRequerimentAmount;
    //second money requeriment, the idea is that you lock some other purchases behind some progresss.
    public float building_MoneyRequeriment = 0;
    
    //per second.
    public float building_UnitsPerSecond; 
    public float building_UnitsPerClickBoost;
    
    //General vision.
    [HideInInspector]public string building_Name; 
    [HideInInspector]public string building_FlavourText; 
    [Space(10)]
    public TextAsset languageData;
    public Sprite building_Icon;
    public Sprite building_Icon_NotAvailable;
    /// <summary>
    /// The info panel prints Produce_A before the formatted output amount.
    /// </summary>
    [HideInInspector]public string building_Produce_A;
    [HideInInspector]public string building_Produce_B;
    public GameObject building_SceneBuilding;
}

[Serializable]
public class TrolleyPoly_Library_Upgrade_Building
{
    public string upgade_ID;
    public string upgrade_forBuilding; 
    /// <summary>
    /// Written by SetUpgradeStuff in the editor and shown as the upgrade's price.
    /// </summary>
    public float upgrade_Cost;
    //requeriments.
    public float upgrade_buildingsOwnedRequeriment;
    
    //Visuals
    [Space(10)]
    public Sprite upgrade_Icon;
    public Sprite upgrade_Icon_NotAvailable;
    public TextAsset languageData;
    //Text
    [HideInInspector]public string upgrade_Name;
    [HideInInspector]public string upgrade_FlavourText;
    [HideInInspector]public string upgrade_Description;
}

[Serializable]
public class TrolleyPoly_Library_Upgrade_Player
{
    public string upgade_ID;
    public float upgrade_Cost;
    [Space(10)]
    public float upgrade_MoneyRequeriment;
    public float upgrade_OwnRequeriment = 0;
    [Space(10)]
    public Sprite upgrade_Icon;
    //Text
    public TextAsset languageData;
    [HideInInspector]public string upgrade_Name;
    [HideInInspector]public string upgrade_FlavourText;
    [HideInInspector]public string upgrade_Description;
}
