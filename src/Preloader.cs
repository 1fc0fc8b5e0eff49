using Firebase.Auth;
using Firebase.Extensions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Preloader : MonoBehaviour
{
    public static FirebaseAuth auth;
    // Start is called before the first frame update
    void Start()
    {
        // Keeps this object alive across scene loads.
        DontDestroyOnLoad(gameObject);

        GameData.FirebaseStart();

        auth = FirebaseAuth.DefaultInstance;

        // A password saved in plain text by an earlier version is not kept.
        PlayerPrefs.SetString("PASSWORD", string.Empty);

        // Without the flag or a cached user, data comes from the local file only.
        if (PlayerPrefs.GetInt("IsSigned") == 0 || auth.CurrentUser == null)
        {
            GameData.LoadFromFile();
            GetDataState(false);
            return;
        }

        LoadingUI.instance.Show();

        // Firebase keeps the signed-in user on the device, so no password is saved; the user is
        // checked with the service again.
        auth.CurrentUser.ReloadAsync().ContinueWithOnMainThread(task => {
            // If the user cannot be reloaded, local data is used instead of blocking startup.
            if (task.IsCanceled || task.IsFaulted)
            {
                GameData.LoadFromFile();
                GetDataState(false);
                return;
            }
            GameData.LoadData(GetDataState);
        });
    }

    /// <summary>
    /// The state is ignored, so both paths lead to the main menu.
    /// </summary>
    public void GetDataState(bool state)
    {
        StartCoroutine(ILoadMainMenu());
    }

    IEnumerator ILoadMainMenu()
    {
        LoadingUI.instance.Show();
        yield return new WaitForSeconds(1);
        SceneManager.LoadScene("MainMenu");
    }
}
