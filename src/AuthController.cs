/*
 * Drives the sign-up and sign-in screen, where one of three panels is shown at a time and the
 * first is picked by whether an email is stored in PlayerPrefs. Register and LoginIN send the
 * typed credentials to the shared Preloader.auth instance. A failure shows the service's message
 * and hides the spinner. Success stores the email and the signed-in flag, then either saves new
 * profile fields to GameData or loads existing data. Both paths end in GetDataState, which shows
 * the loading overlay and opens the MainMenu scene after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Auth;
using Firebase.Extensions;
using UnityEngine.SceneManagement;

public class AuthController : MonoBehaviour
{
    public FadeGroup registerPanel;
    public FadeGroup loginPanel;
    public FadeGroup loadingPanel;

    [Header("Register")]
    [SerializeField]
    private InputField inputEmail;
    [SerializeField]
    private InputField inputPassword;
    [SerializeField]
    private InputField inputNickname;

    [Header("Login in")]
    [SerializeField]
    private InputField loginInputEmail;
    [SerializeField]
    private InputField loginInputPassword;

    [SerializeField]
    private GameObject loadingImage;
    [SerializeField]
    private Text message;

    void Start()
    {
        registerPanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);

        // GetString returns an empty string for a missing key, so a first run falls to the
        // register panel, and so does a run after ProfileInfo has reset EMAIL to empty.
        string email = PlayerPrefs.GetString("EMAIL");

        if (email != string.Empty)
        {
           loginPanel.gameObject.SetActive(true);
        }
        else
        {
            registerPanel.gameObject.SetActive(true);
        }
    }

    public void OpenLoginPanel()
    {
        registerPanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(true);
        loadingPanel.gameObject.SetActive(false);
    }

    public void OpenRegisterPanel()
    {
        registerPanel.gameObject.SetActive(true);
        loginPanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
    }

    public void Register()
    {
        loadingImage.SetActive(true);

        // The continuation runs on Unity's main thread, which lets it change UI objects and call
        // StartCoroutine.
        Preloader.auth.CreateUserWithEmailAndPasswordAsync(inputEmail.text, inputPassword.text).ContinueWithOnMainThread(task => {
            if (task.IsCanceled)
            {
                Debug.Log("CreateUserWithEmailAndPasswordAsync was canceled.");
                loadingImage.SetActive(false);
                return;
            }
            if (task.IsFaulted)
            {
                Debug.Log(task.Exception);
                loadingImage.SetActive(false);
                // Only the first inner exception is shown, with the exception-type prefix cut from
                // its text.
                message.text = task.Exception.InnerExceptions[0].Message.Replace("Firebase.FirebaseException: ", string.Empty);
                return;
            }

            loadingImage.SetActive(false);
            // Firebase user has been created.
            FirebaseUser newUser = task.Result;

            Debug.LogFormat("Firebase user created successfully: {0} ({1})",
                newUser.DisplayName, newUser.UserId);
            message.text = "User created successfully";

            PlayerPrefs.SetString("EMAIL", inputEmail.text);
            PlayerPrefs.SetInt("IsSigned", 1);

            // Profile fields are set before ISaveData starts, so the save made there carries the
            // nickname and the new user's id.
            GameData.Data.profile.nickname = inputNickname.text;
            GameData.Data.profile.userID = newUser.UserId;

            StartCoroutine(ISaveData());
        });
    }

    IEnumerator ISaveData()
    {
        GameData.FirebaseStart();
        yield return new WaitForSeconds(1);

        // GetDataState is called right after SaveData returns rather than passed in as a callback,
        // as it is with LoadData.
        GameData.SaveData();

        GetDataState(true);
    }

    IEnumerator ILoadData()
    {
        GameData.FirebaseStart();
        yield return new WaitForSeconds(1);

        // GetDataState is handed over as the callback, so the main menu opens only when GameData
        // reports the load.
        GameData.LoadData(GetDataState);
    }

    public void LoginIN()
    {
        string email = loginInputEmail.text;
        string password = loginInputPassword.text;

        Auth(email, password);
    }

    void Auth(string email, string password)
    {
        // The loading panel is raised here, unlike in Register, so the login form is covered while
        // the request runs.
        loadingPanel.gameObject.SetActive(true);
        loadingImage.SetActive(true);
        Preloader.auth.SignInWithEmailAndPasswordAsync(email, password).ContinueWithOnMainThread(task =>
        {
            if (task.IsCanceled)
            {
                Debug.Log("SignInWithEmailAndPasswordAsync was canceled.");
                loadingPanel.gameObject.SetActive(false);
                loadingImage.SetActive(false);
                return;
            }
            if (task.IsFaulted)
            {
                message.text = task.Exception.InnerExceptions[0].Message.Replace("Firebase.FirebaseException: ", string.Empty);
                loadingPanel.gameObject.SetActive(false);
                loadingImage.SetActive(false);
                Debug.Log(task.Exception);
                return;
            }

            PlayerPrefs.SetString("EMAIL", email);
            PlayerPrefs.SetInt("IsSigned", 1);

            FirebaseUser newUser = task.Result;
            Debug.LogFormat("User signed in successfully: {0} ({1})",
                 newUser.DisplayName, newUser.UserId);
            message.text = "User signed in successfully";
            // The spinner stays on through the data load that follows.
            loadingImage.SetActive(true);
            StartCoroutine(ILoadData());
        });
    }

    public void GetDataState(bool state)
    {
        StartCoroutine(ILoadMainMenu());
    }

    IEnumerator ILoadMainMenu()
    {
        LoadingUI.instance.Show();
        // Register and sign-in both end here, with the overlay held for three seconds before the
        // scene switch.
        yield return new WaitForSeconds(3);
        SceneManager.LoadScene("MainMenu");
    }
}
