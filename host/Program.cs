// The start: builds the boot scene, steps frames as the engine would and prints what the game
// logs and which scene it loads, then stops.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        EngineHost.Reset();
        EngineHost.PersistentDataPath = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "trolley-host");
        Console.WriteLine("persistent data: " + Application.persistentDataPath);
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("scene loaded: " + scene.name);

        BootScene.Build();
        EngineHost.Step(10);

        Console.WriteLine("active scene: " + SceneManager.GetActiveScene().name);
        Console.WriteLine("language: " + GM_LanguageTextFeeder.GetRightSettedLanguageText(GM_ConfigSystem.ConfigurationThing.Language)
            + ", resolution: " + GM_ConfigSystem.instance.GiveResolution());
        Console.WriteLine("stages in the save: " + GM_PlayerData.instance.savedData.stageData.Length);
        return 0;
    }
}
