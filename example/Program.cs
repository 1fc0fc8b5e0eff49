// Does the engine's part for the game's first scene: builds the preloader scene's objects, steps
// frames until the preloader asks for the next scene, and prints that scene and the loaded data.
using System;
using System.IO;
using UnityEngine;

Application.persistentDataPath = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "drift-game-" + Guid.NewGuid().ToString("N"));
Directory.CreateDirectory(Application.persistentDataPath);
bool hadSave = File.Exists(Path.Combine(Application.persistentDataPath, "data.json"));
Console.WriteLine("Data folder: " + Application.persistentDataPath);

var loading = new GameObject("LoadingUI");
var panel = new GameObject("Panel");
panel.transform.SetParent(loading.transform);
panel.SetActive(false);
loading.AddComponent<LoadingUI>().panel = panel;
new GameObject("Preloader").AddComponent<Preloader>();

for (int frame = 0; frame < 600 && Engine.loadedScene == null; frame++)
{
    Engine.Step();
}

Console.WriteLine("Preloader loaded scene: " + (Engine.loadedScene ?? "none"));
Console.WriteLine("Player data (" + (hadSave ? "loaded from the save file" : "a new local save") + "): " + JsonUtility.ToJson(GameData.Data));
