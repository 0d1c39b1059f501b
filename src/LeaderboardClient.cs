/*
 * Keeps route times on a dreamlo leaderboard over HTTP. Each request runs as a coroutine on the
 * MonoBehaviour given to the constructor, and results arrive only through LeaderBoardCallBack.
 * Times travel as whole hundredths of a second, and the cleaned name and a checksum share the
 * entry's text. SyncHighScore fetches the device's stored entry, then posts the new time or, if it
 * is no better, reads the top ten.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Told by LeaderBoardClient when a score has been sent and when a high score list has been read.
/// </summary>
public interface LeaderBoardCallBack {
    void UpdateHighScoreEvent(string routeUUID, string climberName, string deviceid, float time, string privateKey, bool success);
    void RetrieveGlobalHighScoreListEvent(string publicKey, List<PlayerScore> highScores);
}

public class LeaderBoardClient {
    LeaderBoardCallBack ca;
    private MonoBehaviour coroutineStarter;

    public LeaderBoardClient(LeaderBoardCallBack ca, MonoBehaviour coroutineStarter) {
        this.ca = ca;
        this.coroutineStarter = coroutineStarter;
    }


    // The setting DREAMLO_URL points the client at another server; dreamlo itself is the default.
    string dreamloWebserviceURL = Environment.GetEnvironmentVariable("DREAMLO_URL") ?? "http://dreamlo.com/lb/";

    //time is in "seconds" in this interface, but use" "centi" seconds!           
    public void UpdateHighScore(string routeUUID, string climberName, string deviceid, float time, string privateKey){
        // The catch sees only exceptions raised before the coroutine's first yield; failures after
        // the request starts are not caught here.
        try{
            coroutineStarter.StartCoroutine(UpdateHighScoreCR(routeUUID, climberName, deviceid, time, privateKey));
        }
        catch(Exception ex){
            Debug.Log(ex);
        }
    }

    private IEnumerator UpdateHighScoreCR(string routeUUID, string climberName, string deviceid, float time, string privateKey){
        PlayerScore score = new PlayerScore(climberName, deviceid, time);
        // Segments in order: device id, fakeScore, hundredths, then the escaped cleaned name,
        // '___' and the checksum; for 'Ann B' at 12.34 s the text starts Ann_B___ and the checksum
        // is over 1234.
        string path = "/add/" + score.id + "/"
                         + score.fakeScore + "/"
                         + score.roundedTime + "/"
                         + Uri.EscapeDataString(score.cleanName) + "___"
                         + score.checkSum;
        string url = dreamloWebserviceURL + privateKey + path;
        Debug.Log(dreamloWebserviceURL + "***" + path);

        WWW www = new WWW(url);
        yield return www;

        Debug.Log("\"" + www.text + "\"");

        // Success means the body is exactly OK; any other body, including an empty one, reports
        // false.
        ca.UpdateHighScoreEvent(routeUUID, 
                                 climberName,
                                 deviceid,
                                 time,
                                 privateKey,
                                 "OK".Equals(www.text)
                                 );
    }

    public void RetrieveGlobalHighScoreList(string publicKey, int limit){
        Debug.Log("GHS REtrieviing High Scores " + publicKey + " " + limit );
        try{
            coroutineStarter.StartCoroutine(RetrieveGlobalHighScoreListCR(publicKey, limit));

        }
        catch(Exception ex){
            Debug.Log(ex);
        }
    }
    private IEnumerator RetrieveGlobalHighScoreListCR(string publicKey, int limit){
        // The json-seconds-asc path asks for entries ordered by ascending seconds, fastest first.
        string url = dreamloWebserviceURL + publicKey + "/json-seconds-asc/" + limit;
        Debug.Log("GHS " + url);
        WWW www = new WWW(url);
        yield return www;
        Debug.Log("GHS " + www.text);
        string jsonString = www.text;

        //dreamlo returns an Object NOT an array
        //but unity json cant handle the follow
        //so we add the bracket [
        //and finished with the bracket ]
        if (jsonString.Contains("\"entry\":{")){
            jsonString = jsonString.Replace("\"entry\":{", "\"entry\":[{");
            // Closes the array where the lone entry object ends, ahead of the enclosing objects'
            // closing braces.
            jsonString = jsonString.Replace("\"}}}}", "\"}]}}}");
        }
       
        DreamLoResults dreamLoJson = null;
        try{
            // A reply that is not JSON is logged and leaves dreamLoJson null, which the check
            // below turns into an empty list.
            dreamLoJson = JsonUtility.FromJson<DreamLoResults>(jsonString);
        }
        catch(Exception ex){
            Debug.Log(ex);
        }

        List<PlayerScore> entryList = new List<PlayerScore>();
        // A failed request, an empty board or a reply that is not a board gives an empty list.
        if (dreamLoJson == null || dreamLoJson.dreamlo == null || dreamLoJson.dreamlo.leaderboard == null || dreamLoJson.dreamlo.leaderboard.entry == null){
            ca.RetrieveGlobalHighScoreListEvent(publicKey, entryList);
            yield break;
        }
        foreach (DreamLoResult e in dreamLoJson.dreamlo.leaderboard.entry){
            Debug.Log("Name: " + e.name + " Text: " + e.text + " Seconds: " + e.seconds + " Date: " + e.date + " Score: " + e.score);
            // Text is split at the first '___'; entries without it are skipped and not reported.
            int pos = e.text.IndexOf("___");
            if (pos == -1){
                Debug.Log("Bad entry: " + e.text);
                continue;
            }
            string playerNameClean = e.text.Substring(0, pos);
            string checkSum = e.text.Substring(pos+3);

            // Underscores return to spaces, the entry name serves as device id and seconds is
            // scaled back; the constructor recomputes the checksum, and a mismatch marks the entry
            // as a cheater but keeps it listed.
            PlayerScore score = new PlayerScore(playerNameClean.Replace("_", " "), e.name, e.seconds /100.0f);
            score.cheater = !checkSum.Equals(score.checkSum);

            entryList.Add(score);
        }

        ca.RetrieveGlobalHighScoreListEvent(publicKey, entryList);

    }

    public void SyncHighScore(string routeUUID, string climberName, string deviceid, float time, string publicKey, string privateKey) {
        try{
            coroutineStarter.StartCoroutine(SyncHighScoreCR(routeUUID, climberName, deviceid, time, publicKey, privateKey));
        }
        catch(Exception ex){
            Debug.Log(ex);
        }
    }

    public IEnumerator SyncHighScoreCR(string routeUUID, string climberName, string deviceid, float time, string publicKey, string privateKey) {
        string url = dreamloWebserviceURL + publicKey +"/pipe-get/" + deviceid;
        Debug.Log(url);
        WWW www = new WWW(url);
        yield return www;

        Debug.Log("GHS >" + www.text + "<");

        // An empty reply is treated as no stored time, so the time is posted directly.
        if (www.text.Equals("")){
            UpdateHighScore(routeUUID,climberName,deviceid, time,privateKey);
        }
        else{
            // Fields 0, 1 and 2 are read as name, score and hundredths; Clean strips '|' from
            // names so a name cannot shift them.
            string[] parts = www.text.Split('|');
            PlayerScore fullScore = new PlayerScore(parts[0], deviceid, int.Parse(parts[2])/100.0f);
            fullScore.fakeScore = int.Parse(parts[1]);

            float remoteTime = fullScore.time;
            float delta = remoteTime - time;
            // Posts only when the stored time is slower by over 0.01 s: stored 12.50 against 12.30
            // posts, stored 12.30 against 12.31 just refreshes the top ten.
            if (delta > 0.01f){
                UpdateHighScore(routeUUID,climberName,deviceid, time,privateKey);
            }
            else{
                RetrieveGlobalHighScoreList(publicKey, 10);
            }
        }
    }

}

public class PlayerScore{
    public string playerName;
    public string id;
    public float time;
    public int roundedTime;

    public string checkSum;

    public string cleanName;

    public int fakeScore;

    public bool cheater;

    public PlayerScore(string name,string id, float time){
        this.id = id;
        this.playerName = name;
        cleanName = Clean(name);
        this.time = time;
        this.roundedTime = CalcRoundedTime(time);

        checkSum = CheckSum(id, roundedTime, name);
        // Subtracting from a fixed constant makes a faster time give a larger score.
        fakeScore = 1688047781 - roundedTime;
    }

    private static int CalcRoundedTime(float ftime){
        return (int) Mathf.Round(ftime * 100.0f);
    }


    public static int CurrentSeconds() {
        DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        // Whole seconds since the Unix epoch, UTC.
        return (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
    }
    private static string Clean(string s) {
        // '/' and '|' separate URL path segments and pipe-get fields, so they are removed; spaces
        // become underscores.
        s = s.Replace("/", "");
        s = s.Replace("|", "");
        s = s.Replace(" ", "_");

        return s;
    }

    public static string CheckSum(string deviceid, int time, string playerName){
        playerName = Clean(playerName);
        string toChecksum = deviceid + "//" + time + "//" + playerName + "//" + time;

        int hash = 0;
        char[] characterArray = toChecksum.ToCharArray(); 
        // Each step doubles the running value and adds the character code: 'ab' gives 97, then 194
        // + 98 = 292.
        foreach (char ch in characterArray) {
            hash = hash << 1; //<directive to take ascii value of character and shift to left by 1 bit
            hash += ch;
        }
        // The remainder keeps the sign: a wrapped value of -123456 gives -23456, which the next
        // line turns to 23456.
        hash = hash % 100000; //< directive to % the sum by the 100000 modulo
        if (hash < 0) //< fix for failing validation with negative ad scores
            hash = -hash;
        return "" +hash;
    }
}
