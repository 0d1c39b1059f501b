/*
 * Writes a score to the Oculus Platform leaderboard named by TEST_API_NAME, with no extra data and
 * false as the last argument, then logs.
 */
using UnityEngine;
using Oculus.Platform;
// this is the oculus one
using Oculus.Platform.Models;

using Debug = UnityEngine.Debug;
 
public class LeaderboardManager {

  
     //USE YOUR OWN
    private const string TEST_API_NAME = "YOUR_LEADERBOARD_API_NAME";

    public void SubmitMatchScores(uint score) {
        
        Oculus.Platform.Leaderboards.WriteEntry(TEST_API_NAME, score, null, false);
        Debug.Log("Saved Score");

    }

}
