/*
 * Plain data for a match: game mode and player count, the local player's team, grade and character
 * list, and the enemy players in the same shape.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterInfo
{
    public int characterNo;
    public int lv;    
}

public class GamePlayCharacterInfo
{
    public List<CharacterInfo> characterList;
    public PlayerID team;
    public int grade;
    public string nickName;
    public int aiNo;
    public int playerIndex;
}

public class GamePlayInfo
{
    public GameMode gameMode;
    public int playerCount;
    public GamePlayCharacterInfo characterMy;
    public List<GamePlayCharacterInfo> characterListEnemy = new List<GamePlayCharacterInfo>();
}

public class CharacterPlayUseInfo
{
    public int characterNo;
    public int lastUseTime;
}
