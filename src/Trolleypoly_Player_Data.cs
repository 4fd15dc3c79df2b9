/*
 * Serializable save containers: the overall player state, plus one record per building and one per
 * upgrade. The parameterless constructors set the starting values, which are no money and a click
 * worth 1. The arrays start as single-element placeholders that the manager's default builder
 * replaces with catalogue-sized arrays.
 */
using System;
using UnityEngine;

[Serializable]
public class Trolleypoly_Player_Data {

    //Whether the player already won or not
    public bool stageWonAlready;

    [Space(30)]
    public double totalMoney;

    [Space(15)]
    public double currentMoney;


    [Space(5)]
    public float moneyPerSecond;

    [Space(5)]
    public float moneyPerClick;


    [Space(10)]
    public Trolleypoly_PlayerData_Buildings[] buildings;


    [Space(5)]
    public Trolleypoly_PlayerData_BuildingUpgrades[] upgrades;


    public Trolleypoly_Player_Data() {

        stageWonAlready = false;
        totalMoney = 0;
        currentMoney = 0;
        moneyPerSecond = 0;
        moneyPerClick = 1;

        // The array has a single null slot until it is replaced from the library catalogue.
        buildings = new Trolleypoly_PlayerData_Buildings[1];
        upgrades = new Trolleypoly_PlayerData_BuildingUpgrades[1];
    }
}


[Serializable]
public class Trolleypoly_PlayerData_Buildings {

    public string building_ID;

    public int buildings_owned;
    public int building_Upgrades_Multiplayer;

    [HideInInspector]
    public float building_CurrentPrice;

    public Trolleypoly_PlayerData_Buildings() {
        building_ID = "";
        buildings_owned = 0;
        // The income formula reads 1 as a doubling, while 0 means no bonus.
        building_Upgrades_Multiplayer = 1;
    }

    public Trolleypoly_PlayerData_Buildings(string building_ID) {
        this.building_ID = building_ID;
        buildings_owned = 0;
        building_Upgrades_Multiplayer = 1;
    }
}

[Serializable]
public class Trolleypoly_PlayerData_BuildingUpgrades {

    public string upgrade_ID;
    public bool upgrade_owned;

    public Trolleypoly_PlayerData_BuildingUpgrades() {
        upgrade_ID = "";
        upgrade_owned = false;
    }

    public Trolleypoly_PlayerData_BuildingUpgrades(string upgrade_ID) {
        this.upgrade_ID = upgrade_ID;
        upgrade_owned = false;
    }
}
