/*
 * Runs one race scene: it spawns the selected car and the ghost, plays an intro, times the race,
 * counts laps, and runs the ending and the scene exits. The static instance lets checkpoints and
 * lap counters reach NewLap and Respawn. gameState gates the flow: StartGame runs only from
 * Loading, the timer advances only in InGame, and StopGame runs only from InGame, so the start and
 * end sequences each happen once per scene load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    public bool needLight;

    /// <summary>
    /// Set in Awake, so other scripts reach the GameController that woke most recently.
    /// </summary>
    public static GameController instance;

    public GameMode gameMode;

    public GameState gameState;

    public GameObject car;

    [Header("Scores")]
    public float driftScore;
    public float ghostScore;

    [Header("Laps")]
    public int currentLap;
    public int maxLap;

    [Header("Times")]
    public float currentTime;

    public GameObject cam;
    public GameObject endCam;
    public FadeGroup readyUI;
    public FadeGroup gameUI;
    public FadeGroup controllsUI;
    public FadeGroup endUI;
    public FadeGroup ghostUI;
    public FadeGroup respawnFade;
    public GameObject allGameUI;
    public GameObject photoMode;
    public EndEffectsController effectsController;

    public string levelName;

    [Header("GhostGameMode")]
    public GameObject ghostCar;
    public Transform spawnPoint;

    public List<GameObject> cars = new List<GameObject>();

    public enum GameMode
    {
        Drift,
        Tournament,
        JustDrift
    }

    public enum GameState
    {
        Loading,
        Starting,
        InGame,
        Ending,
        Score
    }

    public void Awake()
    {
        GameData.isGamePaused = false;

        Application.targetFrameRate = 60;

        instance = this;

        ghostCar.SetActive(true);

        ghostCar.GetComponent<CarRecorder>().LoadData();

        // The car prefab is picked by using the profile's selectedCarID as an index into cars, so
        // IDs must match list order; the car spawns one unit above the spawn point.
        car = Instantiate(cars[GameData.Data.profile.selectedCarID], this.spawnPoint.transform.position + Vector3.up, this.spawnPoint.transform.rotation);

        car.SetActive(true);

        this.cam.GetComponent<CarCameras>().target = this.car.transform;

        // PlayerPrefs.GetInt returns 0 for a missing key, so the banner shows unless DisableADS
        // holds a nonzero value.
        if (PlayerPrefs.GetInt("DisableADS") == 0)
        {
            cdi.ad.AdsMaster.ShowBanner(null);
        }
    }

    public void Respawn()
    {
        StartCoroutine(IRespawn());
    }

    /// <summary>
    /// After a one-second fade, the car is stopped and placed on the checkpoint it is heading for,
    /// turned 90 degrees about Y from that checkpoint's rotation. WaitForSeconds uses scaled time,
    /// so this wait grows longer if timeScale is lowered.
    /// </summary>
    public IEnumerator IRespawn()
    {
        this.respawnFade.gameObject.SetActive(true);

        this.respawnFade.UnFade(0.04f);

        yield return new WaitForSeconds(1f);

        this.car.transform.GetComponent<Rigidbody>().velocity = Vector3.zero;

        this.car.transform.position = LapCounter.instance.currentCheckpoint.transform.position;

        this.car.transform.rotation = LapCounter.instance.currentCheckpoint.transform.rotation;

        this.car.transform.rotation *= Quaternion.Euler(0, 90, 0);

        this.respawnFade.Fade(0.04f);
    }

    private void Start()
    {
        CinematicBorderUI.instance.Show();

        StartGame();
    }

    /// <summary>
    /// Time.timeScale 0 freezes physics and scaled waits, and isGamePaused stops the race timer;
    /// ClosePhotomode restores both, along with the camera and the UI.
    /// </summary>
    public void Photomode()
    {
        GameData.isGamePaused = true;

        Time.timeScale = 0f;

        this.cam.gameObject.SetActive(false);

        this.allGameUI.gameObject.SetActive(false);

        this.photoMode.gameObject.SetActive(true);
    }

    public void ClosePhotomode()
    {
        GameData.isGamePaused = false;

        Time.timeScale = 1f;

        this.cam.gameObject.SetActive(true);

        this.allGameUI.gameObject.SetActive(true);

        this.photoMode.gameObject.SetActive(false);
    }

    public void StartGame()
    {
        if (this.gameState == GameState.Loading)
        {
            StartCoroutine(IStartGame());
        }
    }

    public void CameraGlitch()
    {
        cam.gameObject.GetComponent<Animator>().Play("Glitch");
    }

    public void Update()
    {
        if (this.gameState == GameState.InGame && GameData.isGamePaused == false)
        {
            this.currentTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// The 0.3 s and 1.5 s waits let the camera's ShowCar_1 animation play before the UI and the
    /// timer start; the state is Starting during that window.
    /// </summary>
    public IEnumerator IStartGame()
    {
        Timer.instance.Play(3, 0.4f);

        yield return new WaitForSeconds(0.3f);

        this.gameState = GameState.Starting;

        this.cam.gameObject.GetComponent<Animator>().Play("ShowCar_1");

        yield return new WaitForSeconds(1.5f);

        this.cam.gameObject.GetComponent<Animator>().enabled = true;

        this.cam.gameObject.GetComponent<Animator>().applyRootMotion = true;

        this.cam.gameObject.GetComponent<CarCameras>().enabled = true;

        CinematicBorderUI.instance.Hide();

        this.gameUI.gameObject.SetActive(true);

        this.gameUI.UnFade(0.02f);

        this.controllsUI.UnFade(0.02f);

        this.gameState = GameState.InGame;

        // Only Drift mode records the player's run and replays the ghost.
        if (this.gameMode == GameMode.Drift)
        {
            this.car.GetComponent<CarRecorder>().Record();

            this.ghostCar.SetActive(true);

            this.ghostCar.GetComponent<CarRecorder>().Replay();
        }
    }


    public void ActiveGhostUI()
    {
        this.ghostUI.gameObject.SetActive(true);

        this.ghostUI.UnFade(0.1f);
    }

    public void StopGame()
    {
        // Only a race still in InGame can end, so later laps do not run the end twice.
        if (this.gameState == GameState.InGame)
        {
            StartCoroutine(IStopGame());
        }
    }

    public IEnumerator IStopGame()
    {
        // Ending stops the race timer in Update.
        this.gameState = GameState.Ending;

        cdi.ad.AdsMaster.HideBanner();

        // The car's drift score is moved into the race total and reset on the car, so it is never
        // added twice.
        this.driftScore += this.car.GetComponent<CarDriftCalc>().score;

        this.car.GetComponent<CarDriftCalc>().score = 0;

        this.car.GetComponent<CarRecorder>().stop = true;

        this.endUI.gameObject.SetActive(true);

        this.endUI.GetComponent<EndPanelUI>().UpdateUI();

        this.endUI.UnFade(0.1f);

        this.controllsUI.Fade(0.1f);

        this.ghostUI.Fade(0.1f);

        this.gameUI.Fade(0.1f);

        this.cam.gameObject.SetActive(false);

        this.endCam.gameObject.SetActive(true);

        // Slow motion at 0.2 for three real seconds. WaitForSecondsRealtime ignores timeScale, so
        // the wait ends after 3 s of wall time, which is 0.6 s of game time, instead of the 15 s a
        // scaled wait would take.
        Time.timeScale = 0.2f;

        yield return new WaitForSecondsRealtime(3f);

        Time.timeScale = 1f;

        yield return null;
    }

    public void SaveRecordData()
    {
        this.car.GetComponent<CarRecorder>().SaveRecordData();
    }

    public void NewLap()
    {
        // With currentLap starting at 0 and maxLap at 3, the third call ends the race.
        this.currentLap++;

        if (this.currentLap >= this.maxLap)
        {
            StopGame();
        }
    }

    public void Restart()
    {
        StartCoroutine(IRestart());
    }

    /// <summary>
    /// Shows the loading screen and waits one second before reloading levelName; IMainMenu does the
    /// same for the MainMenu scene.
    /// </summary>
    public IEnumerator IRestart()
    {
        LoadingUI.instance.Show();

        yield return new WaitForSeconds(1f);

        SceneManager.LoadScene(this.levelName);
    }

    public void MainMenu()
    {
        StartCoroutine(IMainMenu());
    }

    public IEnumerator IMainMenu()
    {
        LoadingUI.instance.Show();

        yield return new WaitForSeconds(1f);

        SceneManager.LoadScene("MainMenu");
    }
}
