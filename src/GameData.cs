using System;
using System.Collections.Generic;
using System.IO;
using Firebase.Auth;
using Firebase.Database;
using Firebase.Extensions;
using UnityEngine;

/// <summary>
/// The player's saved progress. It is kept as JSON in a file in Application.persistentDataPath and,
/// for a signed-in player, in the cloud under the user's id.
/// </summary>
public static class GameData
{
    public static PlayerData Data = new PlayerData();

    public static bool isGamePaused;

    static DatabaseReference database;

    static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "data.json"); }
    }

    public static void FirebaseStart()
    {
        database = FirebaseDatabase.DefaultInstance.GetReference("users");
    }

    public static void SaveData()
    {
        string json = JsonUtility.ToJson(Data);
        File.WriteAllText(FilePath, json);

        FirebaseUser user = FirebaseAuth.DefaultInstance.CurrentUser;
        if (user != null && database != null)
        {
            database.Child(user.UserId).SetRawJsonValueAsync(json);
        }
    }

    public static void LoadFromFile()
    {
        Data = File.Exists(FilePath) ? JsonUtility.FromJson<PlayerData>(File.ReadAllText(FilePath)) : new PlayerData();
    }

    /// <summary>
    /// Loads the signed-in user's cloud data. The callback gets false, and Data stays as it is, when
    /// nobody is signed in or the user has no data yet.
    /// </summary>
    public static void LoadData(Action<bool> callback)
    {
        FirebaseUser user = FirebaseAuth.DefaultInstance.CurrentUser;
        if (user == null)
        {
            callback(false);
            return;
        }

        database.Child(user.UserId).GetValueAsync().ContinueWithOnMainThread(task =>
        {
            string json = task.Result.GetRawJsonValue();
            if (string.IsNullOrEmpty(json))
            {
                callback(false);
                return;
            }
            Data = JsonUtility.FromJson<PlayerData>(json);
            callback(true);
        });
    }

    public static void Clear()
    {
        Data = new PlayerData();
        SaveData();
    }

    public static void AddMoney(int money)
    {
        Data.profile.money += money;
    }

    public static int GetMoney()
    {
        return Data.profile.money;
    }
}

[System.Serializable]
public class PlayerData
{
    public Profile profile = new Profile();
    public List<CarData> cars = new List<CarData>();
    public List<Level> levels = new List<Level>();
    public CollectData collectData = new CollectData();
    public CollectData collectDataPerDay = new CollectData();
}

[System.Serializable]
public class Profile
{
    public string nickname = string.Empty;
    public string userID = string.Empty;
    public int selectedCarID;
    public int rank;
    public int xp;
    public int money;
    public int cards;
}

/// <summary>
/// Counters shown on the profile screen; collectDataPerDay holds the same counters for one day.
/// </summary>
[System.Serializable]
public class CollectData
{
    public int collectedMoney;
    public int collectedFuel;
    public int collectedCards;
    public int unlockedLevels;
    public int playedRoulete;
    public int playedGames;
    public int winGames;
    public int playedInTournames;
    public int maxDriftMultiply;
    public int maxDriftScore;
    public int ranksUpped;
}

/// <summary>
/// An owned car. carModification, carTuning, carVisual and carDecals hold the JSON that the car's
/// components save.
/// </summary>
[System.Serializable]
public class CarData
{
    public string carName;
    public int price;
    public int needCards;
    public int id;
    public int uniqueID;
    public string carModification;
    public string carTuning;
    public string carVisual;
    public string carDecals;
}

/// <summary>
/// An owned track, found by its codeName, which is also the name of its scene.
/// </summary>
[System.Serializable]
public class Level
{
    public string codeName;
    public string name;
    public string weather;
    public bool unlocked;
    public int bronzeScore;
    public int silverScore;
    public int goldScore;
    public int bestScore;
}
