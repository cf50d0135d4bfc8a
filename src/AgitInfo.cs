/*
 * Serializable containers for a stage prefab and for per-wave lists of enemy prefabs.
 */
using System;
using UnityEngine;

[Serializable]
public class WaveCharacterInfo
{
    public GameObject enemy;
    
}

[Serializable]
public class AgitWaveInfo
{
    public WaveCharacterInfo[] enemyList;
    
}

[Serializable]
public class AgitInfo
{
    public GameObject stage;
    
}
