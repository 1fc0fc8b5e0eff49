/*
 * RaceScene builds a one-lap race. A lap counter at the origin acts as the start/finish gate, with
 * two checkpoints at x 20 and x 40 chained back to it, and a GameController drives one car prefab
 * and the race UI. Tests move the car through the gates by sending OnTriggerEnter with the car's
 * collider, advance time with Engine.Run, and check race state, timing, records, ghost replay and
 * which UI is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public abstract class RaceScene : SceneTest
{
    protected GameController gc;
    protected LapCounter lc;
    protected LapCheckPoint[] cp = new LapCheckPoint[2];
    protected EndPanelUI end;

    protected void Race()
    {
        // The save needs one car and a level whose code name matches levelName "L1".
        GameData.Data.cars.Add(new CarData());
        GameData.Data.levels.Add(new Level { codeName = "L1" });
        Make<Timer>().label = Make<Text>();
        CinematicBorderUI borders = Make<CinematicBorderUI>();
        borders.topBorder = Hidden();
        borders.bottomBorder = Hidden();
        MakeLoading();
        Make<DriftUI>();
        lc = Make<LapCounter>();
        for (int i = 0; i < 2; i++)
        {
            lc.checkpoins.Add(cp[i] = Make<LapCheckPoint>());
            // Checkpoint i sits at x = 20 * i + 20, giving 20 and 40.
            cp[i].transform.position = new Vector3(20 * i + 20, 0, 0);
        }
        // The gates are linked lc → cp[0] → cp[1] → lc before SetNextCheckpoints is sent, so that
        // the message sees the complete chain.
        lc.nextCheckpoint = cp[0].transform;
        cp[1].nextCheckpoint = lc.transform;
        lc.gameObject.SendMessage("SetNextCheckpoints", null);
        // The controller stays inactive until every field is wired, and is switched on at the end.
        gc = Hidden().AddComponent<GameController>();
        gc.cars.Add(MakeCar());
        gc.cars[0].AddComponent<Collider>();
        // The first test expects the car at Vector3.up, one unit above this gate at the origin.
        gc.spawnPoint = lc.transform;
        gc.cam = new GameObject();
        gc.cam.AddComponent<Animator>();
        gc.cam.AddComponent<CarCameras>();
        gc.endCam = Hidden();
        gc.gameUI = MakeFade();
        gc.controllsUI = MakeFade();
        gc.ghostUI = MakeFade();
        gc.respawnFade = MakeFade();
        // The end panel's fade object also carries the EndPanelUI that shows the score and time.
        end = (gc.endUI = MakeFade()).gameObject.AddComponent<EndPanelUI>();
        end.scoreLabel = Make<Text>();
        end.timeLabel = Make<Text>();
        end.bestScoreLabel = Make<Text>();
        gc.allGameUI = new GameObject();
        gc.photoMode = Hidden();
        (gc.ghostCar = Hidden()).AddComponent<CarRecorder>();
        gc.levelName = "L1";
        // A single lap ends the race.
        gc.maxLap = 1;
        gc.gameObject.SetActive(true);
    }

    protected T Car<T>() where T : Component
    {
        return gc.car.GetComponent<T>();
    }

    protected void Pass(Component gate)
    {
        // Calls the gate's OnTriggerEnter with the car's collider, as if the car had driven into
        // it.
        gate.gameObject.SendMessage("OnTriggerEnter", Car<Collider>());
    }
}

public class RaceTests : RaceScene
{
    /// <summary>
    /// Sets the drift score, waits out the two-second intro, then passes start, both checkpoints
    /// and start again, which finishes the one-lap race.
    /// </summary>
    void Lap(float score)
    {
        Car<CarDriftCalc>().score = score;
        Engine.Run(2);
        Pass(lc);
        Pass(cp[0]);
        Pass(cp[1]);
        Pass(lc);
    }

    [Fact]
    public void RaceStartsThroughTheIntroToInGame()
    {
        Race();
        Assert.Equal(Vector3.up, gc.car.transform.position);
        Assert.Same(gc.car.transform, gc.cam.GetComponent<CarCameras>().target);
        Engine.Step();
        Assert.True(CinematicBorderUI.instance.topBorder.activeSelf);
        // The countdown shows 3 on the first frame. The clock is still 0 after one second and
        // starts running after two.
        Assert.Equal("3", Timer.instance.label.text);
        Engine.Run(1);
        Assert.Equal(GameController.GameState.Starting, gc.gameState);
        Assert.Equal(0, gc.currentTime);
        Engine.Run(1);
        Assert.Equal(GameController.GameState.InGame, gc.gameState);
        Assert.True(gc.currentTime > 0);
        Assert.True(gc.gameUI.gameObject.activeSelf);
        Assert.False(CinematicBorderUI.instance.bottomBorder.activeSelf || Timer.instance.label.gameObject.activeSelf || gc.ghostCar.activeSelf);
    }

    [Fact]
    public void LapsThroughTheGatesEndOnTheEndPanel()
    {
        Race();
        Car<Rigidbody>().velocity = new Vector3(0, 0, 20);
        // After the car passes cp[0], that gate's 60 becomes the lap counter's current checkpoint
        // speed.
        cp[0].maxSpeed = 60;
        Engine.Run(2);
        Pass(lc);
        Pass(cp[0]);
        Assert.True(cp[0].used && lc.currentCheckpoint == cp[1].transform && lc.currentCheckpointSpeed == 60);
        Pass(cp[1]);
        Car<CarDriftCalc>().score = 1500;
        gc.currentTime = 75.5f;
        Pass(lc);
        Assert.True(gc.currentLap == 1 && !cp[0].used && gc.driftScore == 1500 && Car<CarDriftCalc>().score == 0);
        // 1500 shows as "1 500", and 75.5 s shows as 01:15.50.
        Assert.Equal(new[] { "1 500", "01:15.50" }, new[] { end.scoreLabel.text, end.timeLabel.text });
        Assert.True(GameData.Data.collectData.winGames == 1 && GameData.Data.collectDataPerDay.winGames == 1);
        Assert.True(gc.endCam.activeSelf && gc.endUI.gameObject.activeSelf && !gc.cam.activeSelf);
        // A lower later score leaves the best score at 1 500.
        gc.driftScore = 9;
        end.UpdateUI();
        Assert.Equal("1 500", end.bestScoreLabel.text);
        lc.gameObject.SendMessage("SetMaxSpeed", null);
        Assert.Equal(82, cp[1].maxSpeed, 3);
        gc.MainMenu();
        RunUntil(() => Engine.loadedScene == "MainMenu");
    }

    [Fact]
    public void TheRunIsReplayedAsTheNextGhost()
    {
        Race();
        Engine.Run(2);
        // Moved to x = 9 before the lap so that the next race's ghost can be checked at that
        // position.
        gc.car.transform.position = new Vector3(9, 1, 0);
        Lap(90);
        gc.Restart();
        Engine.Step();
        Assert.True(LoadingUI.instance.panel.activeSelf);
        RunUntil(() => Engine.loadedScene == "L1");
        Race();
        Engine.Run(2);
        // In the reloaded race the ghost and its UI appear, and after two more seconds the ghost
        // has score 90 at about x = 9.
        Assert.True(gc.ghostCar.activeSelf && gc.ghostUI.gameObject.activeSelf);
        Engine.Run(2);
        Assert.Equal(90, gc.ghostScore);
        Assert.Equal(9, gc.ghostCar.transform.position.x, 1);
    }

    [Fact]
    public void ATieKeepsTheOlderGhost()
    {
        Race();
        string old = "{\"endScore\":90}";
        // A stored record with the same score of 90. The lap must not replace it, but a score of
        // 91 does.
        PlayerPrefs.SetString("RecordDataL1", old);
        Lap(90);
        Assert.Equal(old, PlayerPrefs.GetString("RecordDataL1"));
        gc.driftScore = 91;
        gc.SaveRecordData();
        Assert.Contains("91", PlayerPrefs.GetString("RecordDataL1"));
    }

    [Fact]
    public void GatesOutOfOrderAreIgnored()
    {
        Race();
        // The checkpoint is passed before the start gate and the start gate again before cp[1].
        // None of these count, so no gate is marked used and no lap is added.
        Pass(cp[0]);
        Pass(lc);
        Pass(cp[1]);
        Pass(lc);
        Assert.True(!cp[0].used && !cp[1].used && lc.currentCheckpoint == cp[0].transform && gc.currentLap == 0);
    }

    [Fact]
    public void PhotomodeStopsTheClockUntilClosed()
    {
        Race();
        Engine.Run(2);
        gc.Photomode();
        Assert.True(Time.timeScale == 0 && gc.photoMode.activeSelf && !gc.allGameUI.activeSelf && !gc.cam.activeSelf);
        float t = gc.currentTime;
        Time.timeScale = 1; // the flag alone must stop it
        Engine.Run(1);
        Assert.Equal(t, gc.currentTime);
        gc.ClosePhotomode();
        Engine.Run(1);
        // Once photo mode closes, one second adds at least 0.9 s to the race clock.
        Assert.True(gc.currentTime > t + 0.9f);
        Assert.True(gc.allGameUI.activeSelf && gc.cam.activeSelf && !gc.photoMode.activeSelf);
    }

    [Fact]
    public void RespawnPutsTheCarAtTheCurrentGate()
    {
        Race();
        // Passing the start gate makes cp[0] the current gate. After the one-second fade, respawn
        // puts the car there with zero velocity.
        Pass(lc);
        Car<Rigidbody>().velocity = new Vector3(0, 0, 9);
        gc.Respawn();
        Engine.Step();
        Assert.True(gc.respawnFade.gameObject.activeSelf);
        Engine.Run(1);
        Assert.Equal(cp[0].transform.position, gc.car.transform.position);
        Assert.Equal(Vector3.zero, Car<Rigidbody>().velocity);
    }
}
