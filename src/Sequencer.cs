/*
 * Runs a touch-sequence game in which the player must reach six buttons with either hand, in a
 * trap's set order, while that trap runs. Each frame, Update first lets the active trap read the
 * game state, then updates every button's touch flag. It advances the sequence when the expected
 * button is newly touched, or ends the round when the trap reports a death. Levels 0 to 11 pick a
 * trap by level modulo the trap count and a difficulty by level divided by it. Winning, losing and
 * choosing a level all go through ResetLevel, which rewinds the sequence, buttons and trap.
 */
using UnityEngine;
using UnityEngine.UI;

public class Sequencer : MonoBehaviour
{

    string[] colors = new string[] {"red", "orange", "yellow", "blue", "green", "purple"};

    /// <summary>
    /// Fixed at six entries and indexed by the values stored in sequences, so buttonShapes must
    /// list the shapes in the order those values refer to.
    /// </summary>
    SeqButton[] buttons = new SeqButton[6];

    public GameObject[] buttonShapes;

    public GameObject hand1;
    public GameObject hand2;
    public GameObject head;

    public GameObject nextIndicator;

    public GameObject goodTouch;

    public GameObject [] walls;
    public GameObject floor;

    public Material death;
    public Material win;
    public Material wallMat;

    public Text codeText;
    public Text status;

    public Trap[] traps;

    public Dropdown levelDropDown;
    public GameObject nextLevelButton;

    /// <summary>
    /// While false, the main menu is shown and the sequence does not advance.
    /// </summary>
    internal bool playing = true;
    Trap trap;
    /// <summary>
    /// True while the button of the previous sequence step is still being touched; it is set in
    /// Update.
    /// </summary>
    internal bool prevTouched;

    public bool editStart;

    /// <summary>
    /// Index of the step whose button must be touched next; it is -1 only briefly inside
    /// ResetLevel.
    /// </summary>
    int seqIndex;
    int [] sequence;
    Sequence sequenceRef;

    public float timeStart;

    public GameObject mainMenu;
    public Toggle soloPlay;

    int difficulty = 0;
    int currentLevel = 0;

    void Start()
    {
        this.trap = traps[0];

        int i = 0;
        foreach(GameObject go in buttonShapes) {
            Debug.Log("s" + i + ": " + ColorUtility.ToHtmlStringRGB( go.GetComponent<Renderer>().material.color ));
            buttons[i++] = new SeqButton(go);
        }

        // Logs every trap's sequences, one per line, in the form "id": [values].
        string outstr = "";
        foreach(Trap tr in traps){
            foreach(Sequence seq in tr.GetAllSequences()){
                outstr = outstr + "\"" + seq.id + "\": [" + join(seq.sequence) + "],";
                outstr += "\n";
            }
        }

        Debug.Log(outstr);

        // The game opens stopped, with the win material on the walls, until a level is chosen.
        this.playing = false;
        this.SetWalls(win);

        this.ResetLevel();
        nextLevelButton.SetActive(false);
    }


    string join(int [] array){
        string str = "";
        foreach(int val in array){
            if(str.Length > 0){
                str = str + ", ";
            }
            str = str + val;
        }
        return str;
    }

    void ResetLevel(){
        // Starting at -1 lets showNext move to step 0 and color the indicator with the first
        // target button.
        this.seqIndex = -1;
        this.sequenceRef = this.trap.GetSequence(difficulty);
        this.sequence = sequenceRef.sequence;
        this.codeText.text = sequenceRef.id;
        this.showNext();
        this.timeStart = 30;
        foreach(SeqButton s in buttons){
            s.Reposition();
        }
        this.trap.ResetTrap();
    }

    public bool TrapShouldGo(){
        // The trap runs only after the first button of the sequence has been touched.
        return playing && this.seqIndex > 0;
    }

    bool showNext() {
        this.seqIndex++;
        // Reaching the end of the sequence is a win; ShowWin's ResetLevel calls showNext again,
        // which restarts the sequence at step 0.
        if (seqIndex == sequence.Length) {
            ShowWin();
            return false;
        }

        nextIndicator.GetComponent<Renderer>().material.color = buttons[sequence[seqIndex]].originalColor;
        return true;
    }

    void ShowWin() {
        this.playing = false;
        this.SetWalls(win);
        this.ResetLevel();
        status.text = "You beat level " + (currentLevel + 1);
        nextLevelButton.SetActive(true);
    }

    void ShowLose() {
        this.playing = false;
        this.SetWalls(death);
        this.ResetLevel();
        status.text = "You died on level " + (currentLevel + 1);
        nextLevelButton.SetActive(false);
    }

    void Update()
    {
       bool wasTouched = false;
        trap.UpdateState(this);

        // Every button is checked, with no early exit, because WasTouched updates each button's
        // touch flag and color as it runs.
        foreach(SeqButton s in buttons){
            if(s.WasTouched(hand1, hand2)) {
                wasTouched = true;
            }
        }

        if(playing) {
            
            // Once past step 0, the goodTouch marker sits on the previous step's button.
            if(this.seqIndex > 0){
                this.prevTouched = this.buttons[sequence[seqIndex-1]].isTouched;
                this.goodTouch.transform.position = this.buttons[sequence[seqIndex-1]].shape.transform.position;
                this.goodTouch.SetActive(true);
            }
            else{
                this.goodTouch.SetActive(false);
                this.prevTouched = false;
            }

            mainMenu.transform.gameObject.SetActive(false);

            timeStart -= Time.deltaTime;
            Debug.Log(timeStart);

            if(trap.Died()) {
                this.ShowLose();
            }
            else {

                // Because a new touch is also required, a button that is still held cannot satisfy
                // two steps in a row; the hand must leave and touch it again.
                if(buttons[sequence[seqIndex]].isTouched && wasTouched) {
                    showNext();
                }
            }
        }
        else {
            this.goodTouch.SetActive(false);
            mainMenu.transform.gameObject.SetActive(true);
        }
    }

    public void SetLevel(){
        this.SetLevelInternal(this.levelDropDown.value);
    }

    public void NextLevel(){
        this.SetLevelInternal(this.currentLevel + 1);
        // Shows the clamped level in the dropdown without firing its change event.
        this.levelDropDown.SetValueWithoutNotify(this.currentLevel);
    }

    private void SetLevelInternal(int level){
        // Levels are clamped to 0..11; with three traps, level 7 uses trap 1 at difficulty 2.
        if(level > 11) {
            level = 11;
        }

        if(level < 0) {
            level = 0;
        }

        this.currentLevel = level;

        int trapIndex = this.currentLevel % traps.Length;
        this.difficulty = this.currentLevel / traps.Length;

        // Outside solo play, the next-step indicator is shrunk to a thousandth of its size.
        if(this.soloPlay.isOn){
            nextIndicator.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else {
            nextIndicator.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);

        }

        int i = 0;
        // Only the selected trap stays active; all the others are deactivated.
        foreach(Trap tr in traps){

            if(i == trapIndex){
                trap = tr;
                tr.transform.gameObject.SetActive(true);
            }
            else {
                tr.transform.gameObject.SetActive(false);
            }
            i++;
        }

        // The up button is placed 0.7 above the head. startY is updated too, so Reposition in
        // ResetLevel keeps it at that height.
        buttonShapes[Trap.UP].transform.position = new Vector3(0f, head.transform.position.y + 0.7f, 0f);
        buttons[Trap.UP].startY = buttonShapes[Trap.UP].transform.position.y;

        this.ResetLevel();
        SetWalls(wallMat);

        this.playing = true;
    }

    void SetWalls(Material mat) {
        
        // The same material goes on the floor and the first four walls.
        this.setColor(floor, mat);
        this.setColor(walls[0], mat);
        this.setColor(walls[1], mat);
        this.setColor(walls[2], mat);
        this.setColor(walls[3], mat);
    }

    void setColor(GameObject go, Material mat){
        go.GetComponent<MeshRenderer>().material = mat;
    }
}

/// <summary>
/// Wraps one button shape and remembers its start position and original color, so it can be put
/// back in place and un-highlighted.
/// </summary>
class SeqButton{
    public GameObject shape;
    public float startX;
    public float startY;
    public float startZ;
    public bool isTouched;
    internal Color originalColor;
    Color touchedColor = new Color(1f, 0f, 0f, 1f);
    public SeqButton(GameObject shape){
        this.shape = shape;
        this.originalColor = shape.GetComponent<Renderer>().material.color;
        this.startX = shape.transform.position.x;
        this.startY = shape.transform.position.y;
        this.startZ = shape.transform.position.z;

        Debug.Log("Created " + this);

        
    }

    public void Reposition(){
        this.shape.transform.position = new Vector3(this.startX, this.startY, this.startZ);
    }

    public bool WasTouched(GameObject hand1, GameObject hand2){
        bool prev = this.isTouched;
        // A button counts as touched while either hand is within 0.5 units of its center.
        this.isTouched = 
            Vector3.Distance(shape.transform.position, hand1.transform.position) < 0.5f ||
            Vector3.Distance(shape.transform.position, hand2.transform.position) < 0.5f;

        // The color changes only when the touch state flips: red while touched, the original color
        // after release.
        if(prev != this.isTouched){
            Color curColor = shape.GetComponent<Renderer>().material.color;

            if(this.isTouched) {
                shape.GetComponent<Renderer>().material.color = touchedColor;
            }
            else {
                shape.GetComponent<Renderer>().material.color = originalColor;
            }
        }

        // True only on the frame a touch begins, not while it is held.
        return (this.isTouched != prev && this.isTouched);
    }
}
