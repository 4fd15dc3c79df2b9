using System;
using UnityEngine;

/// <summary>
/// Shows one field per building type the player owns and fills it with one scene object per owned
/// unit.
/// </summary>
public class Trolleypoly_FieldFiller : MonoBehaviour
{
    public static Trolleypoly_FieldFiller instance;
    
    [SerializeField]private Trolleypoly_BuildingFields[] fields;

    private void Awake() {instance = this;}

    public void StartSetup_SetFields()
    {
        //for each existing building on the player, we get the reference to the library, and instantiate x ammount.
        for (int i = 0; i < Trolleypoly_PlayerData_Manager.instance.playerData.buildings.Length; i++)
        {
            var playerDataBuild = Trolleypoly_PlayerData_Manager.instance.playerData.buildings[i];
            var playerDataOwnedAmount = playerDataBuild.buildings_owned;
            
            //set field 
            var fieldExists = playerDataOwnedAmount > 0;
            fields[i].fieldGO.SetActive(fieldExists);
            if (!fieldExists) { continue; }
            
            //spawn item
            var libraryBuild = Trolleypoly_Library.instance.GetData_Buildings(fields[i].fieldID);
            for (int j = 0; j < playerDataOwnedAmount; j++)
            {
                // At most 50 scene objects are created per field on load, as buying shows only the
                // first 50.
                if(j >= 50){break;}
                Instantiate(libraryBuild.building_SceneBuilding, fields[i].parent);
            }
        }
    }
    
    public void UpdateAField(string id)
    {
        var lib =  Trolleypoly_Library.instance.GetData_Buildings(id);
        // If the id has no matching field, field is null and the next line throws.
        var field = Array.Find(fields, field => field.fieldID == id);
        field.fieldGO.SetActive(true);
        //spawn item
        Instantiate(lib.building_SceneBuilding, field.parent);
    }
}

[Serializable]
public class Trolleypoly_BuildingFields
{
    public string fieldID;
    public GameObject fieldGO;
    public RectTransform parent;
}
