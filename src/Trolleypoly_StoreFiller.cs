/*
 * Keeps the store's building and upgrade buttons in step with the player data.
 * StartSetup_ButtonData fills each button with its ID, icons, name, price and owned count.
 * Update_ButtonData later refreshes only affordability, price text, owned count and visibility, so
 * the setup must run first. Buttons are matched to library entries by index, so the button arrays
 * must be at least as long as the catalogue and in the same order.
 */
using UnityEngine;

public class Trolleypoly_StoreFiller : MonoBehaviour {

    [Header("=BUTTON =")]
    [Space(5)]
    [SerializeField] Trolleyopoly_StoreButton[] buttons_Store = new Trolleyopoly_StoreButton[1];

    [Space(10)]
    [SerializeField]
    Trolleypoly_UpgradeButton[] buttons_Upgrade;

    public static Trolleypoly_StoreFiller instance;
    Color normalColor = Color.white;
    Color blackColor = Color.black;

    private void Awake() {
        instance = this;
    }

    public void StartSetup_ButtonData() {

        Fill_BuildingButton();
        Fill_UpgradeButtons();
    }

    public void Update_ButtonData() {
        Update_BuildingButton();
        Update_UpgradeButtons();
    }

    void Fill_BuildingButton() {
        //First is for normalBuilding || SECOND is to more informations about lower tier buildings

        var buildingsData = Trolleypoly_Library.instance.GetAllData_Buildings();

        for (int i = 0; i < buildingsData.Length; i++) {

            var useBuildingData = Trolleypoly_PlayerData_Manager.instance.Check_OwnedBuilding(buildingsData[i].building_ID);

            string moneyText = Trolleypoly_Feedback.instance.MoneyFormater(useBuildingData.building_CurrentPrice, true, false);

            string ownedText = useBuildingData.buildings_owned.ToString();

            // A requirement of "NONE" shows the building at once; otherwise enough of the required
            // building must be owned.
            bool canItBeShown = buildingsData[i].building_BuildingRequeriment == "NONE" || Trolleypoly_PlayerData_Manager.instance.Check_OwnedBuilding(buildingsData[i].building_BuildingRequeriment).buildings_owned >= buildingsData[i].building_BuildingRequerimentAmount;

            // The money requirement uses lifetime totalMoney, so spending never hides a building
            // again.
            bool isColorBlack = Trolleypoly_PlayerData_Manager.instance.playerData.totalMoney >= buildingsData[i].building_MoneyRequeriment;

            // Affordability uses the current balance against this building's present price.
            bool isPurcheable = Trolleypoly_PlayerData_Manager.instance.playerData.currentMoney >= useBuildingData.building_CurrentPrice;

            buttons_Store[i].gameObject.SetActive(canItBeShown && isColorBlack);

            // The sprites are given as available then not available, and the button shows one of
            // them according to isPurcheable.
            buttons_Store[i].SetButton(buildingsData[i].building_ID,
            new Sprite[] {
                            buildingsData[i].building_Icon,
                            buildingsData[i].building_Icon_NotAvailable,
            },
            isPurcheable,
            buildingsData[i].building_Name,
            moneyText,
            ownedText);
        }
    }

    void Fill_UpgradeButtons() {

        var upgradeData = Trolleypoly_Library.instance.GetAllData_UpgradesBuildings();

        for (int i = 0; i < upgradeData.Length; i++) {

            // isBought is true while the upgrade is not yet owned, so owned upgrades are hidden
            // below.
            bool isBought = Trolleypoly_PlayerData_Manager.instance.Check_OwnedUpgradeBuilding(upgradeData[i].upgade_ID).upgrade_owned == false;
            bool isAbovePrevTier = Trolleypoly_PlayerData_Manager.instance.Check_OwnedBuilding(upgradeData[i].upgrade_forBuilding).buildings_owned >= upgradeData[i].upgrade_buildingsOwnedRequeriment;

            bool isPurcheable = Trolleypoly_PlayerData_Manager.instance.playerData.currentMoney >= upgradeData[i].upgrade_Cost;

            // The button is filled before its visibility is set.
            buttons_Upgrade[i].SetButton(upgradeData[i].upgade_ID,
            new Sprite[] {
                
                            upgradeData[i].upgrade_Icon,
                            upgradeData[i].upgrade_Icon_NotAvailable,
            },
            isPurcheable);

            buttons_Upgrade[i].gameObject.SetActive(isBought && isAbovePrevTier);
        }
    }

    void Update_BuildingButton() {

        //First is for normalBuilding || SECOND is to more informations about lower tier buildings

        var buildingsData = Trolleypoly_Library.instance.GetAllData_Buildings();

        for (int i = 0; i < buildingsData.Length; i++) {

            var useBuildingData = Trolleypoly_PlayerData_Manager.instance.Check_OwnedBuilding(buildingsData[i].building_ID);

            string moneyText = Trolleypoly_Feedback.instance.MoneyFormater(useBuildingData.building_CurrentPrice, true, false);

            string ownedText = useBuildingData.buildings_owned.ToString();

            bool canItBeShown = buildingsData[i].building_BuildingRequeriment == "NONE" || Trolleypoly_PlayerData_Manager.instance.Check_OwnedBuilding(buildingsData[i].building_BuildingRequeriment).buildings_owned >= buildingsData[i].building_BuildingRequerimentAmount;

            bool isColorBlack = Trolleypoly_PlayerData_Manager.instance.playerData.totalMoney >= buildingsData[i].building_MoneyRequeriment;

            bool isPurcheable = Trolleypoly_PlayerData_Manager.instance.playerData.currentMoney >= useBuildingData.building_CurrentPrice;

            buttons_Store[i].gameObject.SetActive(canItBeShown && isColorBlack);

            // The ID, icons and name stay as set by Fill_BuildingButton, and only the changing
            // values are pushed here.
            buttons_Store[i].UpdateButton(isPurcheable,moneyText,ownedText);
        }
    }

    void Update_UpgradeButtons() {

        var upgradeData = Trolleypoly_Library.instance.GetAllData_UpgradesBuildings();

        for (int i = 0; i < upgradeData.Length; i++) {

            bool isBought = Trolleypoly_PlayerData_Manager.instance.Check_OwnedUpgradeBuilding(upgradeData[i].upgade_ID).upgrade_owned == false;
            bool isAbovePrevTier = Trolleypoly_PlayerData_Manager.instance.Check_OwnedBuilding(upgradeData[i].upgrade_forBuilding).buildings_owned >= upgradeData[i].upgrade_buildingsOwnedRequeriment;

            bool isPurcheable = Trolleypoly_PlayerData_Manager.instance.playerData.currentMoney >= upgradeData[i].upgrade_Cost;

            // An upgrade is shown only while it is unowned and its building count meets the
            // requirement.
            buttons_Upgrade[i].UpdateButton(isPurcheable);

            buttons_Upgrade[i].gameObject.SetActive(isBought && isAbovePrevTier);
        }
    }
}
