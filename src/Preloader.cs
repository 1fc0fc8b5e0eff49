using Firebase.Auth;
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
        DontDestroyOnLoad(gameObject);

        GameData.FirebaseStart();

        auth = FirebaseAuth.DefaultInstance;

        if (PlayerPrefs.GetInt("IsSigned") == 0)
        {
            GameData.LoadFromFile();
            GetDataState(false);
            return;
        }

        LoadingUI.instance.Show();

        auth.SignInWithEmailAndPasswordAsync(PlayerPrefs.GetString("EMAIL"), PlayerPrefs.GetString("PASSWORD")).ContinueWith(task => {
            if (task.IsCanceled)
            {
            }
            if (task.IsFaulted)
            {
                GameData.LoadFromFile();
                GetDataState(false);
                return;
            }
            GameData.LoadData(GetDataState);
        });
    }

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
