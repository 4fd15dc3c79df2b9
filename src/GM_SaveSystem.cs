/*
 * Reads and writes three binary files under Application.persistentDataPath: settings, the
 * stage-progress save and the Trolleypoly data. Each save method ignores null input and replaces
 * the whole file. Each load method returns a default when the file is absent: a new ConfigFile, a
 * fresh PlayerSavedData sized from GM_SceneLoader, or the object the caller passed in. Loads go
 * through SaveDataBinder, so the formatter only builds the listed save classes and throws a
 * SerializationException for any other type named in the file.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class GM_SaveSystem
{
    /// <summary>
    /// Names begin with a slash because they are appended straight to persistentDataPath.
    /// </summary>
    private static string saveFile_name = "/TheTrolleySolution.Save";
    private static string configFile_Name = "/TheTrolleySolution.Config";
    private static string clickerFile_Name = "/TheTrolleySolution.Money";

    #region Config

    public static void SaveConfigData(ConfigFile saveData)
    {
        if (saveData == null) return;

        BinaryFormatter formatter = new BinaryFormatter();
        // The stream opens with FileMode.Create, so an existing file is truncated and fully
        // rewritten.
        string path = Application.persistentDataPath + configFile_Name;

        using FileStream stream = new FileStream(path, FileMode.Create);

        formatter.Serialize(stream, saveData);
        stream.Close();
    }

    public static ConfigFile LoadConfigData()
    {
        string path = Application.persistentDataPath + configFile_Name;

        if (File.Exists(path))
        {
            // The binder must be set before Deserialize, since it decides which types the file is
            // allowed to create.
            BinaryFormatter formatter = new BinaryFormatter { Binder = new SaveDataBinder() };

            using FileStream stream = new FileStream(path, FileMode.Open);

            ConfigFile returnFile = (ConfigFile)formatter.Deserialize(stream);

            stream.Close();

            return returnFile;
        }
        else
        {
            return new ConfigFile();
        }
    }
    #endregion Config

    public static PlayerSavedData LoadSaveFile()
    {
        string path = Application.persistentDataPath + saveFile_name;

        if (File.Exists(path))
        {
            BinaryFormatter formatter = new BinaryFormatter { Binder = new SaveDataBinder() };

            using FileStream stream = new FileStream(path, FileMode.Open);

            PlayerSavedData returnFile = (PlayerSavedData)formatter.Deserialize(stream);

            stream.Close();

            return returnFile;
        }
        else
        {
            // A fresh save needs GM_SceneLoader.instance to exist, because the stage count and
            // names come from it.
            return new PlayerSavedData(GM_SceneLoader.instance.GetAmountOfStages(), GM_SceneLoader.instance.GetAllStagesNames());
        }
    }

    public static void SaveSaveFile(PlayerSavedData saveFile)
    {
        if (saveFile == null) return;

        BinaryFormatter formatter = new BinaryFormatter();
        string path = Application.persistentDataPath + saveFile_name;

        using FileStream stream = new FileStream(path, FileMode.Create);

        formatter.Serialize(stream, saveFile);
        stream.Close();
    }

    public static void SaveTrolleyopoly(Trolleypoly_Player_Data saveData)
    {
        if (saveData == null) return;

        BinaryFormatter formatter = new BinaryFormatter();
        string path = Application.persistentDataPath + clickerFile_Name;

        using FileStream stream = new FileStream(path, FileMode.Create);

        formatter.Serialize(stream, saveData);
        stream.Close();
    }

    /// <summary>
    /// The data argument is only used as the fallback when no file exists; it is not merged with
    /// the loaded file.
    /// </summary>
    public static Trolleypoly_Player_Data LoadTrolleyopoly(Trolleypoly_Player_Data data)
    {
        string path = Application.persistentDataPath + clickerFile_Name;

        if (File.Exists(path))
        {
            BinaryFormatter formatter = new BinaryFormatter { Binder = new SaveDataBinder() };

            using FileStream stream = new FileStream(path, FileMode.Open);

            Trolleypoly_Player_Data returnFile = (Trolleypoly_Player_Data)formatter.Deserialize(stream);

            stream.Close();

            return returnFile;
        }
        else
        {
            // Hands back the caller's own object, so the caller supplies the default.
            return data;
        }
    }

    /// <summary>
    /// The save files hold only the game's own save classes; a file that names any other type is
    /// refused instead of being built.
    /// </summary>
    private class SaveDataBinder : SerializationBinder
    {
        /// <summary>
        /// Lists the root classes and the nested record classes they hold, since the formatter
        /// resolves each type it meets.
        /// </summary>
        private static readonly System.Type[] saveTypes = { typeof(ConfigFile), typeof(PlayerSavedData), typeof(PlayerSavedData_StageData),
            typeof(Trolleypoly_Player_Data), typeof(Trolleypoly_PlayerData_Buildings), typeof(Trolleypoly_PlayerData_BuildingUpgrades) };

        public override System.Type BindToType(string assemblyName, string typeName)
        {
            // Matches by full type name only; the assembly name from the file is ignored.
            System.Type type = System.Array.Find(saveTypes, t => t.FullName == typeName);
            if (type == null) throw new SerializationException("Not a save type: " + typeName);
            return type;
        }
    }
}
