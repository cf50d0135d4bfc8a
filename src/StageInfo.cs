/*
 * Describes one stage instance: its waves, spawn zones, NPCs and timing settings, and hands out
 * spawn positions. Awake gathers the children of the player and NPC spawn-zone roots as spawn
 * points and collects the PlayCharacter of each active child under the NPC root.
 * GetPlayerSpawnZoneList and GetNPCSpawnZoneList draw distinct points for a batch spawn.
 * GetPlayerSpawnPosition picks a single respawn point that no live character stands near and holds
 * it back from further picks for two seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StageInfo : MonoBehaviour {
    [SerializeField]
    private int PlayerCount = 8; // 플레이어 수


    [SerializeField]
    public string stageName;
    [SerializeField]
    public AgitWaveInfo[] waveEnemyList;
    [SerializeField]
    public GameObject spawnZonePlayer; // 플레이어 스폰존
    [SerializeField]
    public GameObject spawnZoneNPC; // 적 스폰존
    [SerializeField]
    public int spawnZoneWidth; // 스폰 존 너비
    [SerializeField]
    public GameObject npcPlayer; // 더미 플레이어

    [SerializeField]
    private int PlayTime = 120;

    [SerializeField]
    private int respawnWaitTime = 3;

    [SerializeField]
    private bool useCharacterScale = true;

    public List<PlayCharacter> GetNPCList {
        get {
            return npcList;
        }
    }

    public int GetPlayerCount {
        get {
            return PlayerCount;
        }
    }

    public int GetPlayTime {
        get {
            return PlayTime;
        }
    }

    public int GetRespawnWaitTime {
        get {
            return respawnWaitTime;
        }
    }

    public bool GetUseCharacterScale {
        get {
            return useCharacterScale;
        }
    }

    private List<GameObject> spawnzonePlayerList = new List<GameObject>(); // 플레이어 스폰존 리스트
    private List<GameObject> spawnzoneNPCList = new List<GameObject>(); // 적 스폰존 리스트
    private List<PlayCharacter> npcList = new List<PlayCharacter>();
    private Dictionary<GameObject, int> playerSpawnList = new Dictionary<GameObject, int>();

    public void Awake() {
        if (spawnZonePlayer != null) {
            for (int i = 0; i < spawnZonePlayer.transform.childCount; ++i) {
                spawnzonePlayerList.Add(spawnZonePlayer.transform.GetChild(i).gameObject);
            }
        }

        if (spawnZoneNPC != null) {
            for (int i = 0; i < spawnZoneNPC.transform.childCount; ++i) {
                spawnzoneNPCList.Add(spawnZoneNPC.transform.GetChild(i).gameObject);
            }
        }

        // Only children active at Awake are recorded, and children without a PlayCharacter are
        // skipped.
        if (npcPlayer != null) {
            for(int i = 0; i < npcPlayer.transform.childCount; ++i) {
                if (npcPlayer.transform.GetChild(i).gameObject.activeSelf) {
                    PlayCharacter npc = npcPlayer.transform.GetChild(i).gameObject.GetComponent<PlayCharacter>();

                    if (npc != null) {
                        npcList.Add(npc);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns null for a negative index or one past the array end; with three waves, 0 to 2 are
    /// valid and 3 gives null.
    /// </summary>
    public AgitWaveInfo GetWaveInfo(int wave) {
        if (wave < 0 || wave >= waveEnemyList.Length) {
            return null;
        }

        return waveEnemyList[wave];
    }

    /// <summary>
    /// Each pick removes its point from a working copy, so no point is used twice; count must
    /// therefore not exceed the number of player spawn points.
    /// </summary>
    public List<Vector3> GetPlayerSpawnZoneList(int count) {
        List<Vector3> list = new List<Vector3>();

        List<GameObject> remainingPoints = new List<GameObject>();

        remainingPoints.AddRange(spawnzonePlayerList);

        for (int i = 0; i < count; ++i) {
            int rndIndex = Random.Range(0, remainingPoints.Count); // 랜덤 위치

            // The integer overload of Random.Range excludes its upper bound, so with
            // spawnZoneWidth 3 each of x and z is offset by a whole number from -3 to 2.
            list.Add(remainingPoints[rndIndex].transform.position
                + new Vector3(Random.Range(-spawnZoneWidth, spawnZoneWidth), 0, Random.Range(-spawnZoneWidth, spawnZoneWidth))); // 리스트에서 뽑은 지점애서 랜덤 위치
            remainingPoints.RemoveAt(rndIndex);
        }

        return list;
    }

    public Vector3 GetPlayerSpawnPosition() {
        // 서로 겹치지 않는 랜덤 포지션을 보낸다
        List<GameObject> tempSpawnPlayerList = new List<GameObject>(); // 플레이어 리스폰 포인트

        // 리스폰 포인트 복사
        for (int i = 0; i < spawnzonePlayerList.Count; ++i) {
            if (!playerSpawnList.ContainsKey(spawnzonePlayerList[i])) { // 현재 딜레이 리스트에 있는 소스는 제외
                tempSpawnPlayerList.Add(spawnzonePlayerList[i]);
            }
        }

        // 라이브 플레이어 복사
        List<PlayCharacter> tempLivePlayerList = new List<PlayCharacter>();
        // Copied so matched characters can be removed from it without changing the manager's list.
        tempLivePlayerList.AddRange(MonoBehaviourSingleton<GamePlayManager>.instance.GetCharacterListLive);

        for (int i = 0; i < tempSpawnPlayerList.Count; ++i) {
            Vector3 pos = tempSpawnPlayerList[i].transform.position;

            for (int j = 0; j < tempLivePlayerList.Count; ++j) {
                Vector3 livePos = tempLivePlayerList[j].gameObject.transform.position;

                // A point counts as occupied when a live character is strictly inside the square
                // of half-width spawnZoneWidth around it, height ignored. With the point at (10,
                // 0, 10) and width 3, a character at (12, 0, 9) blocks it, but one at x = 13 does
                // not.
                if (pos.x - spawnZoneWidth < livePos.x && pos.x + spawnZoneWidth > livePos.x &&
                    pos.z - spawnZoneWidth < livePos.z && pos.z + spawnZoneWidth > livePos.z) {
                    // Removing the matched character as well means one character blocks at most
                    // one point. Stepping i back keeps the next point from being skipped after the
                    // removal.
                    tempSpawnPlayerList.RemoveAt(i);
                    tempLivePlayerList.RemoveAt(j);
                    --i;
                    break;
                }
            }
        }

        if (tempSpawnPlayerList.Count > 0) {
            int rndIndex = Random.Range(0, tempSpawnPlayerList.Count); // 랜덤 위치

            StartCoroutine(AddRespawnList(tempSpawnPlayerList[rndIndex]));

            return tempSpawnPlayerList[rndIndex].transform.position;
        }

        // Vector3.zero is returned when every point is blocked or none exist.
        return Vector3.zero;
    }

    public List<Vector3> GetNPCSpawnZoneList(int count) {
        List<Vector3> list = new List<Vector3>();

        List<GameObject> remainingPoints = new List<GameObject>();

        remainingPoints.AddRange(spawnzoneNPCList);

        // Same pick-and-remove rule as the player version, but the exact point is returned with no
        // random offset.
        for (int i = 0; i < count; ++i) {
            int rndIndex = Random.Range(0, remainingPoints.Count); // 랜덤 위치

            list.Add(remainingPoints[rndIndex].transform.position); // 리스트에서 뽑은 지점
            remainingPoints.RemoveAt(rndIndex);
        }

        return list;
    }

    // 2초간 스폰 리스트에 못들어오도록 한다
    private IEnumerator AddRespawnList(GameObject spawnzone) {
        // Dictionary.Add throws if the point is already blocked; GetPlayerSpawnPosition leaves
        // blocked points out, so it never picks one twice.
        playerSpawnList.Add(spawnzone, 0);

        yield return new WaitForSeconds(2.0f);

        playerSpawnList.Remove(spawnzone);
    }
}
