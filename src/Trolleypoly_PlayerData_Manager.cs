/*
 * Holds the player's save data as a singleton and handles every change to money and ownership. It
 * builds a default save from the library catalogue, which is used both for loading and for
 * resetting, and it reads and writes through GM_SaveSystem. Money comes in from clicks, from
 * per-frame income and from fixed amounts. Purchases take the cost, bump the owned counts,
 * recompute the per-second and per-click rates, and then refresh the feedback, the store buttons
 * and, for buildings, the field.
 */
using System;
using UnityEngine;

public class Trolleypoly_PlayerData_Manager : MonoBehaviour {

    public Trolleypoly_Player_Data playerData;//Actual userData

    /// <summary>
    /// Each building's price is its base cost times 1.15 raised to the number owned.
    /// </summary>
    float buy_PercentageIncrease = 1.15f;

    public static Trolleypoly_PlayerData_Manager instance;

    private void Awake() {
        // The instance is set in Awake, so callers must not use it before this object has woken
        // up.
        instance = this;
    }

    public void SaveData_LoadSaveData() {

        // A freshly built default save is handed to the loader together with the load request.
        playerData = GM_SaveSystem.LoadTrolleyopoly(CreateSavedData());
    }

    public void SaveData_SaveGameData() {
        GM_SaveSystem.SaveTrolleyopoly(playerData);
    }

    [ContextMenu("Delete SaveFile")]
    public void SaveData_DeleteSaveData() {

        // Only the stored file is reset to defaults; playerData in memory keeps its current
        // values.
        GM_SaveSystem.SaveTrolleyopoly(CreateSavedData());
    }

    private Trolleypoly_Player_Data CreateSavedData() {

        Trolleypoly_Player_Data returnSlotData = new Trolleypoly_Player_Data();

        // The player arrays copy the library's order, and other code reads buildings by position.
        TrolleyPoly_Library_Buildings[] allBuildings = Trolleypoly_Library.instance.GetAllData_Buildings();
        TrolleyPoly_Library_Upgrade_Building[] allUpgrades = Trolleypoly_Library.instance.GetAllData_UpgradesBuildings();

        returnSlotData.buildings = new Trolleypoly_PlayerData_Buildings[allBuildings.Length];
        returnSlotData.upgrades = new Trolleypoly_PlayerData_BuildingUpgrades[allUpgrades.Length];

        for (int i = 0; i < returnSlotData.buildings.Length; ++i) {

            returnSlotData.buildings[i] = new Trolleypoly_PlayerData_Buildings();
            returnSlotData.buildings[i].building_ID = allBuildings[i].building_ID;
            returnSlotData.buildings[i].buildings_owned = 0;
            // A multiplier of 0 here counts as no bonus in GetThoughtsPerSecondFromAll.
            returnSlotData.buildings[i].building_Upgrades_Multiplayer = 0;
            returnSlotData.buildings[i].building_CurrentPrice = allBuildings[i].building_baseCost;
        }

        for (int i = 0; i < returnSlotData.upgrades.Length; ++i) {

            returnSlotData.upgrades[i] = new Trolleypoly_PlayerData_BuildingUpgrades();
            returnSlotData.upgrades[i].upgrade_ID = allUpgrades[i].upgade_ID;
            returnSlotData.upgrades[i].upgrade_owned = false;
        }

        return returnSlotData;
    }



    public void Add_Currency_FromClicking() {

        playerData.currentMoney += playerData.moneyPerClick;
        playerData.totalMoney += playerData.moneyPerClick;

        Trolleypoly_StoreFiller.instance.Update_ButtonData();
    }

    public void Add_Currenct_FromUpdate() {

        // At 10 per second and a 0.02 s frame, 0.2 is added. Store buttons are not refreshed here.
        float gainThisFrame = playerData.moneyPerSecond * Time.deltaTime;//Frame Independence
        playerData.currentMoney += gainThisFrame;
        playerData.totalMoney += gainThisFrame;
    }

    public void Add_Currency_SomeAmount(float someAmount) {
        playerData.currentMoney += someAmount;
        playerData.totalMoney += someAmount;

        Trolleypoly_StoreFiller.instance.Update_ButtonData();
    }

    public bool Buy_Building_Check(string id) {

        TrolleyPoly_Library_Buildings choseData = Trolleypoly_Library.instance.GetData_Buildings(id);
        Trolleypoly_PlayerData_Buildings useData = Check_OwnedBuilding(id);


        // The float price is compared with the double balance, and a failed buy changes nothing.
        if (useData.building_CurrentPrice > playerData.currentMoney) {
            return false;
        }

        playerData.currentMoney -= useData.building_CurrentPrice;
        useData.buildings_owned++;
        // The price is recomputed from the base cost rather than compounded: with base 15 and 2
        // owned, 15 × 1.15² ≈ 19.84.
        useData.building_CurrentPrice = choseData.building_baseCost * Mathf.Pow(buy_PercentageIncrease, useData.buildings_owned);

        var allStuffFromMoneyThatIsGain = GetThoughtsPerSecondFromAll();

        playerData.moneyPerSecond = allStuffFromMoneyThatIsGain.perSec;
        playerData.moneyPerClick = allStuffFromMoneyThatIsGain.perCLick;

        Trolleypoly_Feedback.instance.Feedback_MoneyUpdate();
        Trolleypoly_Feedback.instance.Feedback_PerSecondUpdate();

        Trolleypoly_StoreFiller.instance.Update_ButtonData();

        // Field visuals are updated only for the first 50 of each building.
        if (useData.buildings_owned <= 50)
            Trolleypoly_FieldFiller.instance.UpdateAField(id);

        return true;
    }

    public bool Buy_Upgrade_Check(string id) {

        TrolleyPoly_Library_Upgrade_Building choseData = Trolleypoly_Library.instance.Get_Data_Upgrade_Building(id);
        Trolleypoly_PlayerData_BuildingUpgrades useData = Check_OwnedUpgradeBuilding(id);
        // This is the building the upgrade applies to, and its multiplier counter is raised by
        // one.
        Trolleypoly_PlayerData_Buildings useData2 = Check_OwnedBuilding(choseData.upgrade_forBuilding);


        if (choseData.upgrade_Cost > playerData.currentMoney) {
            return false;
        }

        playerData.currentMoney -= choseData.upgrade_Cost;
        useData.upgrade_owned = true;
        useData2.building_Upgrades_Multiplayer++;

        var allStuffFromMoneyThatIsGain = GetThoughtsPerSecondFromAll();

        playerData.moneyPerSecond = allStuffFromMoneyThatIsGain.perSec;
        playerData.moneyPerClick = allStuffFromMoneyThatIsGain.perCLick;

        Trolleypoly_Feedback.instance.Feedback_MoneyUpdate();
        Trolleypoly_Feedback.instance.Feedback_PerSecondUpdate();

        Trolleypoly_StoreFiller.instance.Update_ButtonData();

        return true;
    }

    public (float perSec, float perCLick) GetThoughtsPerSecondFromAll() {
        //Returns all the thoughts earned from every upgrade and building


        float perSec = 0;
        float perClick = 0;
        float fClick = 0;

        for (int i = 0; i < playerData.buildings.Length; i++) {

            TrolleyPoly_Library_Buildings choseData = Trolleypoly_Library.instance.GetData_Buildings(playerData.buildings[i].building_ID);
            // A multiplier of 0 gives ×1 and any other n gives ×2n, so 1 upgrade doubles output, 2
            // give ×4 and 3 give ×6.
            int multipliedByGlobal = playerData.buildings[i].building_Upgrades_Multiplayer == 0 ? 1 : playerData.buildings[i].building_Upgrades_Multiplayer * 2;
            float thisPerSec = (choseData.building_UnitsPerSecond * playerData.buildings[i].buildings_owned) * multipliedByGlobal;
            perSec += thisPerSec;

            float thisPerClick = (choseData.building_UnitsPerClickBoost * playerData.buildings[i].buildings_owned) * multipliedByGlobal;
            perClick += thisPerClick;
        }

        // Click value is 1 plus perSec times perClick percent: with perSec 50 and perClick 10, a
        // click is worth 1 + 50 × 0.1 = 6.
        fClick = 1 + ((perSec) * (perClick / 100));

        return (perSec, fClick);
    }

    public Trolleypoly_PlayerData_Buildings Check_OwnedBuilding(string id) {
        // Array.Find returns null when no ID matches, and the callers use the result directly.
        return Array.Find(playerData.buildings, builds => builds.building_ID == id);
    }

    public Trolleypoly_PlayerData_BuildingUpgrades Check_OwnedUpgradeBuilding(string id) {
        return Array.Find(playerData.upgrades, upgrades => upgrades.upgrade_ID == id);
    }

}
