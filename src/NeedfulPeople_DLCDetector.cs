/*
 * Reports DLC ownership by asking player data. It also offers an editor context-menu command that
 * writes a DLC_VipLever, serialized with BinaryFormatter, to a file in the folder above the
 * application data folder.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class NeedfulPeople_DLCDetector : MonoBehaviour
{
    private static string filePath => Path.Combine(Application.dataPath, "../TheTrolley$olution.dat");

    public bool CheckDLCStatus()
    {
        return GM_PlayerData.instance.CheckForVipLeverDLC();
    }

    [ContextMenu("Build DLC")]
    private void BuildDLCFile()
    {
        BinaryFormatter formatter = new BinaryFormatter();
        FileStream file = new FileStream(filePath, FileMode.Create);
        
        // The constructor sets the flags, so the written file holds doPlayerHaveDLC as true.
        DLC_VipLever data = new DLC_VipLever();
        
        formatter.Serialize(file, data);
        file.Close();
    }
}

[System.Serializable]
public class DLC_VipLever
{
    public bool doPlayerHaveDLC;

    public bool didPlayerExpendExtraMoney;
    public bool isPlayerResponsibleWithHisMoney;

    public DLC_VipLever()
    {
        doPlayerHaveDLC = true;
        didPlayerExpendExtraMoney = true;
        isPlayerResponsibleWithHisMoney = false;
    }
}
