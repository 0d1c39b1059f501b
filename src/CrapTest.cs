/*
 * Exercises the leaderboard client by hand: logs PlayerScore.CheckSum for scores 0 to 126 in steps
 * of 14, submits a random time for a random climber id, then requests the top 10; its two
 * callbacks only log what comes back.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using Random = UnityEngine.Random;

public class CrapTest : MonoBehaviour, LeaderBoardCallBack
{
    private void NoStart()
    {
        LeaderBoardClient lbc = new LeaderBoardClient(this, this);

        Debug.Log("Test LeaderBoardClient.CheckSum");
        for (int i = 0; i < 10; i++)
        {
            Debug.Log(PlayerScore.CheckSum("12345", i * 14, "asdfasdfasdf"));
        }

        Debug.Log("####################################");
        Debug.Log("Test Update Hight Score");
        // Update High score to a fake time
        string key = "YOUR_DREAMLO_PRIVATE_KEY";
        string publicKey = "YOUR_DREAMLO_PUBLIC_KEY";

        // Update fake score
        string did = "cid" + Random.Range(1, 10);
        // The id is "cid" plus 1 to 9 and the time is 10.546 times 1 to 99, so repeated runs can
        // reuse the same ids.
        lbc.UpdateHighScore("adsfasdf", "Jobob mcbob" + did, did, 10.546f * Random.Range(1, 100), key);

        // Retreive High scores
        lbc.RetrieveGlobalHighScoreList(publicKey, 10);
    }

    public void UpdateHighScoreEvent(
        string routeUUID, string climberName, string deviceid, float time, string privateKey, bool success)
    {
        Debug.Log("###########################################");
        Debug.Log("UpdateHighScoreEvent TEST " + success);
    }
    public void RetrieveGlobalHighScoreListEvent(string publicKey, List<PlayerScore> highScores)
    {
        Debug.Log("###########################################");
        Debug.Log("RetrieveGlobalHighScoreListEvent TEST " + publicKey);
        foreach (PlayerScore ps in highScores)
        {
            Debug.Log(ps.playerName + " " + ps.time);
        }
    }


}
