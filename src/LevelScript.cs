using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Serializable so each level's settings can be edited in the inspector.
/// </summary>
[Serializable]
public struct SpawnSettings
{
    public float CloudSpeed, SpawnRateInSeconds; //public nums so can be changed in inspector
    public int MaxCloudSize;
    public CloudTarget CloudType;
}

public enum CloudTarget
{
    PlayerLastPostiion, Center, Homing
}

public enum GameState
{
    None, InLevel, LevelEnding, WaitingForNextLevel, Finished
}

/// <summary>
/// Runs the waves of the Main scene: the spawner's WaveSettings give one level per wave, each
/// followed by a pause until the clouds left are gone; after the last wave the bed ends the game.
/// </summary>
public class LevelScript : MonoBehaviour
{
    // The level of the loaded Main scene, for the scripts that report to it or read its state.
    public static LevelScript main;

    [Header("Object References")]
    public CloudSpawnerScript Spawner;
    public GameObject Tutorial;
    public BedEndScript Bed;
    // The scene's own looping sources; held here so that death can stop them.
    public AudioSource DoorAudio, Music;

    [Header("Level Settings")]
    public float TimeBeforeFirstLevel;
    public float TimeBetweenLevels, LevelLength;

    public GameState state { get; private set; }
    public int WaveNo { get; private set; }

    void Awake()
    {
        main = this;
        CloudScript.OnCloudDestroy += CheckWaveOver;
    }

    void Start()
    {
        // A finished tutorial (as on Try again) is not shown again; on a retry MenuScript.FixWave
        // sets the wave reached instead of the first level starting.
        if (PlayerPrefs.GetInt("TutDone") == 1)
        {
            Destroy(Tutorial);
            if (PlayerPrefs.GetInt("Retry") != 1) { InBetweenLevels(TimeBeforeFirstLevel); }
        }
    }

    void Update()
    {
        if (state == GameState.Finished && Bed.BeenHere) { SceneManager.LoadScene("Credits"); }
    }

    // Main is loaded again on Try again, so the old level must stop listening.
    void OnDestroy()
    {
        CloudScript.OnCloudDestroy -= CheckWaveOver;
    }

    public void InBetweenLevels(float time)
    {
        state = GameState.WaitingForNextLevel;
        Invoke("StartLevel", time);
    }

    public void SetWave(int wave)
    {
        CancelInvoke();
        Spawner.StopSpawning(true);
        WaveNo = wave;
        StartLevel();
    }

    void StartLevel()
    {
        state = GameState.InLevel;
        Spawner.StartSpawning();
        Invoke("EndLevel", LevelLength);
    }

    // Spawning stops, but the wave lasts until the clouds left are gone.
    void EndLevel()
    {
        state = GameState.LevelEnding;
        Spawner.StopSpawning(false);
        CheckWaveOver();
    }

    void CheckWaveOver()
    {
        if (state != GameState.LevelEnding || CloudScript.CloudCount > 0) { return; }
        if (WaveNo < Spawner.WaveSettings.Length - 1) { WaveNo++; InBetweenLevels(TimeBetweenLevels); }
        else { state = GameState.Finished; }
    }
}
