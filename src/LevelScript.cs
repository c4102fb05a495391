using System;
using UnityEngine;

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
