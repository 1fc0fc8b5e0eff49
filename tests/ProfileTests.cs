/*
 * Tests for startup through Preloader, registration and login through AuthController, the profile
 * screen, and GameData's cloud save, all using FirebaseAuth.DefaultInstance. Firebase replies
 * arrive asynchronously, so the tests wait with RunUntil and detect scene loads through
 * Engine.loadedScene. Wire creates the component under test and fills each of its own fields with
 * a new UI object chosen by type. The ui dictionary keeps those objects by field name so the tests
 * can read them afterwards.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using static System.Reflection.BindingFlags;
using Firebase.Auth;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProfileTests : SceneTest
{
    readonly FirebaseAuth fb = FirebaseAuth.DefaultInstance;
    readonly Dictionary<string, object> ui = new Dictionary<string, object>();

    /// <summary>
    /// Every call produces a new random address, so accounts created by different tests never
    /// collide.
    /// </summary>
    static string Mail() => Guid.NewGuid().ToString("N") + "@x.io";

    string Text(string field) => ((Text)ui[field]).text;

    /// <summary>
    /// Creates an account and saves 900 money while signed in to it. It then signs out and clears
    /// local data, and returns the email so a test can sign back in and get that save from the
    /// cloud.
    /// </summary>
    string CloudPlayer()
    {
        string email = Mail();
        fb.CreateUserWithEmailAndPasswordAsync(email, "pw");
        GameData.AddMoney(900);
        GameData.SaveData();
        fb.SignOut();
        GameData.Clear();
        return email;
    }

    /// <summary>
    /// With the IsSigned flag at 1, the Preloader takes the signed-in startup path. The method then
    /// waits until the main menu has loaded.
    /// </summary>
    static void StartSignedIn()
    {
        PlayerPrefs.SetInt("IsSigned", 1);
        MakeLoading();
        Make<Preloader>();
        RunUntil(() => Engine.loadedScene == "MainMenu");
    }

    T Wire<T>(string email = "", string password = "") where T : MonoBehaviour, new()
    {
        MakeLoading();
        // Assigned before the component is made, so it is already set when the component's Awake
        // runs.
        Preloader.auth = fb;
        T t = Make<T>();
        // DeclaredOnly limits the loop to fields of T itself. Inherited MonoBehaviour fields are
        // left alone.
        foreach (FieldInfo f in typeof(T).GetFields(Public | NonPublic | Instance | DeclaredOnly))
        {
            // The choice is made on the type name. Any field whose type is not listed gets an
            // InputField.
            object v = f.FieldType.Name switch
            {
                "FadeGroup" => MakeFade(),
                "GameObject" => Hidden(),
                "Text" => Make<Text>(),
                "Image" => Make<Image>(),
                _ => Make<InputField>()
            };
            if (v is InputField input)
            {
                // Inputs whose names end in Email or Password get the arguments. Every other input
                // gets "Nick", which the register test later finds saved as the nickname.
                input.text = f.Name.EndsWith("Email") ? email : f.Name.EndsWith("Password") ? password : "Nick";
            }
            // The same object is assigned to the field and stored under the field's name.
            f.SetValue(t, ui[f.Name] = v);
        }
        return t;
    }

    [Fact]
    public void PreloaderLoadsANewLocalSaveAndTheMainMenu()
    {
        MakeLoading();
        Make<Preloader>();

        RunUntil(() => Engine.loadedScene != null);

        // Without the IsSigned flag, startup creates a new local save: empty nickname and no cars.
        Assert.Equal("MainMenu", Engine.loadedScene);
        Assert.Equal(string.Empty, GameData.Data.profile.nickname);
        Assert.Empty(GameData.Data.cars);
    }

    [Fact]
    public void SignedInStartLoadsTheCloudData()
    {
        fb.SignInWithEmailAndPasswordAsync(CloudPlayer(), "pw");
        StartSignedIn();
        Assert.Equal(900, GameData.GetMoney());
    }

    [Fact]
    public void StartWithoutTheKeptUserLoadsTheLocalFile()
    {
        // CloudPlayer signs out, so although IsSigned is 1 there is no current user, and the local
        // file's 40 is loaded instead of the cloud's 900.
        CloudPlayer();
        GameData.AddMoney(40);
        GameData.SaveData();
        StartSignedIn();
        Assert.Equal(40, GameData.GetMoney());
    }

    [Fact]
    public void RegisterSavesTheProfile()
    {
        AuthController auth = Wire<AuthController>(Mail(), "pw");
        Engine.Step();
        // The register panel opens first when no EMAIL pref is stored.
        Assert.True(auth.registerPanel.gameObject.activeSelf);
        auth.OpenLoginPanel();
        Assert.True(auth.loginPanel.gameObject.activeSelf);

        auth.Register();
        RunUntil(() => Engine.loadedScene == "MainMenu");
        Assert.Equal(fb.CurrentUser.UserId, GameData.Data.profile.userID);
        // After registering, the password is not kept in PlayerPrefs.
        Assert.Empty(PlayerPrefs.GetString("PASSWORD"));
        GameData.LoadFromFile();
        Assert.Equal("Nick", GameData.Data.profile.nickname);
    }

    [Fact]
    public void LoginBringsBackThatPlayersProgress()
    {
        AuthController auth = Wire<AuthController>(CloudPlayer(), "pw");
        GameData.AddMoney(100);
        // With an EMAIL pref stored, the login panel opens first instead.
        PlayerPrefs.SetString("EMAIL", Mail());
        Engine.Step();
        Assert.True(auth.loginPanel.gameObject.activeSelf);
        auth.OpenRegisterPanel();
        Assert.False(auth.loginPanel.gameObject.activeSelf);

        auth.LoginIN();
        RunUntil(() => Engine.loadedScene == "MainMenu");
        // The 100 added locally is replaced by the account's cloud save of 900.
        Assert.Equal(900, GameData.GetMoney());
        Assert.Equal(1, PlayerPrefs.GetInt("IsSigned"));
        Assert.Empty(PlayerPrefs.GetString("PASSWORD"));
    }

    [Fact]
    public void ProfileShowsRankAndSignsOutOrSyncs()
    {
        RangController ranks = Make<RangController>();
        // The first rank needs 0 XP and the second needs 200. With 50 XP the bar fills 50 / 200 =
        // 0.25.
        ranks.ranks.Add(new Rank { description = "Rookie", rankImage = new Sprite() });
        ranks.ranks.Add(new Rank { needXP = 200, description = "Pro" });
        GameData.Data.profile = new Profile { nickname = "ace", xp = 50 };
        GameData.Data.collectData.playedGames = 7;
        ProfileInfo profile = Wire<ProfileInfo>();

        profile.UpdateUI();
        Assert.Equal("ACE", Text("nickName"));
        Assert.Equal("ROOKIE", Text("rank"));
        Assert.Equal("50XP", Text("currentXP"));
        Assert.Equal("200XP", Text("nextRankXP"));
        Assert.Equal(0.25f, ((Image)ui["rankXpSlider"]).fillAmount);
        Assert.Same(ranks.ranks[0].rankImage, ((Image)ui["previewImage"]).sprite);
        Assert.Contains("PLAYED GAMES: 7\n", Text("allUserInfo"));
        // Sync is offered only while not signed in, and sign-out only while signed in.
        Assert.True(profile.syncButton.activeSelf);
        Assert.False(profile.signOutButton.activeSelf);
        PlayerPrefs.SetInt("IsSigned", 1);
        profile.UpdateUI();
        Assert.False(profile.syncButton.activeSelf);
        Assert.True(profile.signOutButton.activeSelf);

        fb.CreateUserWithEmailAndPasswordAsync(Mail(), "pw");
        profile.Sync();
        RunUntil(() => Engine.loadedScene == "Auth");
        // Sync signs out and opens the Auth scene but keeps the local profile. SignOut, below,
        // clears it.
        Assert.Null(fb.CurrentUser);
        Assert.Equal("ace", GameData.Data.profile.nickname);

        fb.CreateUserWithEmailAndPasswordAsync(Mail(), "pw");
        // Reset so that the next RunUntil waits for a new load of Auth instead of seeing the
        // previous one.
        Engine.loadedScene = null;
        Wire<ProfileInfo>().SignOut();
        RunUntil(() => Engine.loadedScene == "Auth");
        Assert.Null(fb.CurrentUser);
        Assert.Equal(string.Empty, GameData.Data.profile.nickname);
    }

    [Fact]
    public void AuthErrorsShowTheMessageAndLoadNothing()
    {
        // The account exists but the password is wrong, so the login fails with Firebase's
        // invalid-password message.
        AuthController auth = Wire<AuthController>(CloudPlayer(), "wrong");

        auth.LoginIN();
        RunUntil(() => Text("message") == "The password is invalid.");
        ((InputField)ui["inputEmail"]).text = string.Empty;
        auth.Register();
        RunUntil(() => Text("message") == "An email address and a password must be given.");

        // Four more seconds show that no scene load follows either error.
        Engine.Run(4);
        Assert.Null(Engine.loadedScene);
        Assert.Null(fb.CurrentUser);
    }

    [Fact]
    public void CloudLoadKeepsTheDataUntilTheUserHasSome()
    {
        GameData.AddMoney(500);
        bool? found = null;
        fb.CreateUserWithEmailAndPasswordAsync(Mail(), "pw");
        // The callback gets false while the account has no cloud data, and the 500 held locally is
        // kept.
        GameData.LoadData(f => found = f);
        RunUntil(() => found == false);
        Assert.Equal(500, GameData.GetMoney());
        GameData.SaveData();
        // Local data is wiped before the second load, so the 500 found here must come from the
        // cloud save.
        GameData.Data = new PlayerData();
        GameData.LoadData(f => found = f);
        RunUntil(() => found == true);
        Assert.Equal(500, GameData.GetMoney());
    }
}
