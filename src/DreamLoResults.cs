/*
 * Serializable classes mirroring a nested leaderboard reply, dreamlo.leaderboard.entry, where each
 * entry has name, text, seconds, score and date.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DreamLoResults
{
    public DreamLo dreamlo;
}
[System.Serializable]
public class DreamLo
{
    public LeaderBoard leaderboard;
}
[System.Serializable]
public class LeaderBoard
{
    public List<DreamLoResult> entry;

}
[System.Serializable]
public class DreamLoResult
{
    public string name;
    public string text;
    public int seconds;
    public int score;
    public string date;
}
