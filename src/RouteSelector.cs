/*
 * Records which climbing routes were completed and the streak they form, scores that streak from
 * route grades, saves it as a binary file, and drives a paged route-picker menu. GameStatus holds
 * the data. ScoreKeeper turns grade strings such as "5.11b" into points, writes and reads
 * GameStatus in one fixed field order, and sums the streak. RouteSelector fills a fixed set of
 * button labels one page at a time from routeJsons, passes the chosen route asset to the climbing
 * area, and shows the name, grade, description and points of a given route.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;
using System.Linq;

[Serializable]
public class CompletedRoute {
    public string routeName;
    public string rating;
    public string uuid;
    public bool completed;
}

[Serializable]
public class GameStatus {
    /// <summary>
    /// Keyed by each route's uuid; every uuid in streak must also be a key here or CalculateScore
    /// throws.
    /// </summary>
    public Dictionary<string, CompletedRoute> completedRoutes = new Dictionary<string, CompletedRoute>();
    public List<string> streak = new List<string>();
    public int previousHigh;
    public int currentScore;

    public void AddCompletedRoute(CompletedRoute cr){
        // Dictionary.Add throws if the uuid is already a key, so a route can be recorded only once
        // per GameStatus.
        completedRoutes.Add(cr.uuid, cr);
        AddToStreak(cr.uuid);
    }

    public void AddToStreak(string uuid){
        // The Contains check keeps each uuid in the streak at most once, in first-added order.
        if(!streak.Contains(uuid)){
            streak.Add(uuid);
        }
    }

    public void ClearStreak(){
        streak.Clear();
    }
}

public class ScoreKeeper {
    private const string SaveHeader = "GS1";

    /// <summary>
    /// Maps every grade string from "5.1" up to "5.15d" to its point value; it is filled once, in
    /// the constructor.
    /// </summary>
    private Dictionary<string, int> ratingsToPoints;

    public ScoreKeeper(){
        ratingsToPoints = new Dictionary<string, int>();
        PopulatePoints();
    }

    public int RatingPoints(string rating){
        // The indexer throws KeyNotFoundException for any string not in the table, such as "5.10"
        // without a letter.
        return ratingsToPoints[rating];
    }

    /// <summary>
    /// Builds 33 grades in ascending order: "5.1" to "5.9", then "5.10a" through "5.15d" with four
    /// letters per number.
    /// </summary>
    private void PopulatePoints(){
        List<string> ratings = new List<string>();

        for (int i = 1; i < 10; i++) {
            ratings.Add("5." + i);
        }

        for(int i = 10; i <= 15; i++){
            for(char letter = 'a'; letter <= 'd'; letter++){
                ratings.Add("5." + i + letter);
            }
        }

        // Each grade after "5.1" is worth 1.2 times the one before. The running value stays a
        // float and only the stored copy is truncated, so rounding does not compound: 5.1 gives
        // 100, 5.2 gives 120 and 5.4 gives 172 (from 172.8).
        float points = 100f;
        
        foreach(string r in ratings){
            if(r == "5.1"){
                ratingsToPoints.Add(r, (int) points);
            }
            else{
                points *= 1.2f;
                ratingsToPoints.Add(r, (int) points);
                Debug.Log(r + " " + points);
            }
        }
    }

    /// <summary>
    /// Writes the header, both scores, the route count and each route's key and fields, then the
    /// streak count and uuids. Load reads in exactly this order, so a change to the format must be
    /// made in both. Null strings are written as empty strings, and I/O errors are only logged.
    /// </summary>
    public void Save(GameStatus gs){
        try {
            FileStream file = File.Create(GSFilePath());
            BinaryWriter writer = new BinaryWriter(file);
            writer.Write(SaveHeader);
            writer.Write(gs.previousHigh);
            writer.Write(gs.currentScore);
            writer.Write(gs.completedRoutes.Count);
            foreach(KeyValuePair<string, CompletedRoute> pair in gs.completedRoutes){
                writer.Write(pair.Key);
                writer.Write(pair.Value.routeName ?? "");
                writer.Write(pair.Value.rating ?? "");
                writer.Write(pair.Value.uuid ?? "");
                writer.Write(pair.Value.completed);
            }
            writer.Write(gs.streak.Count);
            foreach(string uuid in gs.streak){
                writer.Write(uuid ?? "");
            }
            writer.Close();
        }
        catch (System.IO.IOException e) {
            Debug.Log(e);
        }
    }

    private string GSFilePath(){
        return Application.persistentDataPath + "/gs.gd";
    }

    /// <summary>
    /// Returns an empty GameStatus if the file is missing, and one with default fields if the
    /// header does not match. A file that ends early raises EndOfStreamException, which is an
    /// IOException, so the partly filled status is replaced by a new one.
    /// </summary>
    public GameStatus Load(){
        if (File.Exists(GSFilePath())){
            FileStream file = File.Open(GSFilePath(), FileMode.Open);
            GameStatus gs = new GameStatus();
            try {
                BinaryReader reader = new BinaryReader(file);
                if(reader.ReadString() == SaveHeader){
                    gs.previousHigh = reader.ReadInt32();
                    gs.currentScore = reader.ReadInt32();
                    int routeCount = reader.ReadInt32();
                    for(int i = 0; i < routeCount; i++){
                        string key = reader.ReadString();
                        CompletedRoute cr = new CompletedRoute();
                        cr.routeName = reader.ReadString();
                        cr.rating = reader.ReadString();
                        cr.uuid = reader.ReadString();
                        cr.completed = reader.ReadBoolean();
                        // Uses the indexer, so a repeated key in the file overwrites the earlier
                        // entry instead of throwing.
                        gs.completedRoutes[key] = cr;
                    }
                    int streakCount = reader.ReadInt32();
                    for(int i = 0; i < streakCount; i++){
                        gs.streak.Add(reader.ReadString());
                    }
                }
            }
            catch (System.IO.IOException e) {
                Debug.Log(e);
                gs = new GameStatus();
            }
            finally {
                file.Close();
            }
            return gs;
        }

        return new GameStatus();
    }

    /// <summary>
    /// Adds each streak route's points in order, plus a bonus of one twentieth of its points,
    /// rounded down, when it is worth more than the route just before it. Every rating must be in
    /// the table or the lookup throws.
    /// </summary>
    public int CalculateScore(GameStatus gs){
        int score = 0;
        // This is larger than any table value, so the first route never earns a bonus. For
        // example, a streak of 5.2 (120) then 5.4 (172) scores 120 + 172 + 8 = 300.
        int prevRating = 100000000;
        foreach(string uuid in gs.streak){
            CompletedRoute cr = gs.completedRoutes[uuid];
            int routeRating = ratingsToPoints[cr.rating];

            score += routeRating;

            if (routeRating > prevRating) {
                int bonus = routeRating / 20;              
                score += bonus;
            }

            prevRating = routeRating;
        }
        return score;
    }
}

public class RouteSelector : MonoBehaviour
{
    public Text routeName;
    public Text routeRating;
    public Text routePoints;
    public Text routeDescription;
    public Text [] buttonTexts;
    public Text nextText;
    public Text prevText;
    /// <summary>
    /// Zero-based page index; each page shows buttonTexts.Length routes.
    /// </summary>
    private int page = 0;
    public ClimbingArea climbingArea;
    public GameObject hand1;
    public GameObject hand2;

    private Color selected = new Color(1f, 0f, 0f, 1f);
    private Color notSelected = new Color(0f, 0f, 0f, 1f);

    public AudioSource changeSound;

    private string[] routes = {
        "Getting Started",
        "Yellow and Red Holds",
        "Slippery Slopers",
        "Careful Crimps",
        "Dyno-mite",
        "Full Send",
        "Intro To Overhangs"
    };

    /// <summary>
    /// Route assets in menu order; each asset's name is both its button label and the text compared
    /// with routeName to highlight the current route.
    /// </summary>
    public TextAsset [] routeJsons;
    
    void Start()
    {
        SetRouteIndex(0);
    }

    /// <summary>
    /// Unity calls OnValidate in the editor when the component loads or an inspector value changes,
    /// so the labels refresh outside play mode.
    /// </summary>
    void OnValidate(){
        SetRouteNames();
    }

    public void SetRouteNames(){

        // Every button is blanked and disabled first, so slots past the last route on the final
        // page stay empty and unclickable.
        foreach(Text t in buttonTexts){
            t.text = "";
            t.color = notSelected;
            t.gameObject.GetComponentInParent<Button>().interactable = false;
        }
        
        Debug.Log("Setting Route Names");
        // Index of the first route on this page: with four buttons, page 1 starts at
        // routeJsons[4].
        int i = page * buttonTexts.Length;

        for(int j = 0; j < buttonTexts.Length && i < routeJsons.Length; i++, j++){

            Debug.Log("Setting " + j + " to " + routeJsons[i].name);
            buttonTexts[j].text = routeJsons[i].name;

            buttonTexts[j].gameObject.GetComponentInParent<Button>().interactable = true;

            if(buttonTexts[j].text == routeName.text){
                    buttonTexts[j].color = selected;
            }

        }

        if(page == 0){
                prevText.gameObject.GetComponentInParent<Button>().interactable = false;
            }
        else {
            prevText.gameObject.GetComponentInParent<Button>().interactable = true;
        }

        // Next is enabled only if a later page would hold at least one route; with four buttons
        // and seven routes, page 0 enables it (4 < 7) and page 1 does not (8 < 7 fails).
        if(((page + 1) * buttonTexts.Length) < routeJsons.Length){
            nextText.gameObject.GetComponentInParent<Button>().interactable = true;
        }
        else {
            nextText.gameObject.GetComponentInParent<Button>().interactable = false;
        }
    }

    void Update(){

    }

    public void SetScores(ScoreKeeper scoreKeeper){
        GameStatus gs = scoreKeeper.Load();
        int score = scoreKeeper.CalculateScore(gs);
        // Reads the grade currently shown in routeRating, which SetRoute fills; a grade missing
        // from the table throws.
        int points = scoreKeeper.RatingPoints(routeRating.text);
        routePoints.text = "(Points " + points + ")";
    }

    public void SetBestTime(float time){
        // A time of zero means no recorded time, so a placeholder is shown.
        if(time == 0){
            routePoints.text = "--:--";
            return;
        }
    
        routePoints.text = CountDownTimer.FormatTime(time, true);
    }
    
    public void SetRoute(Route rt){
        routeName.text = rt.name;
        
        // Builds the same grade string the points table uses: rating 9 gives "5.9", and rating 11
        // with letter b gives "5.11b".
        string rating = "5." + rt.rating;
        if(rt.rating >= 10){
            rating += rt.letter;
        }

        routeRating.text = rating;
        routeDescription.text = rt.description;

        foreach(Text t in buttonTexts){
            if(t.text == rt.name){
                t.color = selected;
            }
            else {
                t.color = notSelected;
            }
        }

        this.changeSound.Play();
    }

    /// <summary>
    /// -1 and -2 are the previous-page and next-page controls; any other value is a slot on the
    /// current page. The returned Text is the label of the control that was pressed.
    /// </summary>
    public Text InputRouteButton(int i){
        Debug.Log("InputRouteButton " + i);
        if(i == -1){
            Debug.Log("Trying to go to prev page");
            if(page > 0){
                page--;
                SetRouteNames();
                
            }
            return this.prevText;
        }
        else if(i == -2){
            Debug.Log("Trying to go to next page");
            if((page+1) * buttonTexts.Length < routeJsons.Length){
                page++;
                SetRouteNames();
                
            }
            return this.nextText;
        }
        // Converts the slot to an asset index: page 2 with four buttons and slot 1 gives index 9.
        int index = (page * buttonTexts.Length) + i;
        Debug.Log("Index to load " + index);
        SetRouteIndex(index);
        return this.buttonTexts[i];
    }

    public void SetRouteIndex(int i){
        // Indexes at or past the end of routeJsons are logged and ignored.
        if(i >= routeJsons.Length){
            Debug.Log("Index too high!");
            return;
        }
        
        climbingArea.LoadRoute(routeJsons[i], false);
        Debug.Log("Done setting route index");
    }
}
