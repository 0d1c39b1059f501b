using UnityEngine;

public class GoingUpTrap : Trap
{
    private bool playing;
    GameObject[] buttons;
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update () {
		if(playing && buttons != null)
        {
            foreach (GameObject button in buttons)
            {
                // Buttons rise at 0.4 units per second only while the trap runs and the last
                // button was not touched.
                button.transform.position = button.transform.position + new Vector3(0, Time.deltaTime * 2f/5f, 0);
            }
        }
	}

    public override void UpdateState(Sequencer seq)
    {
        playing = seq.TrapShouldGo() && !seq.prevTouched;
        buttons = seq.buttonShapes;
    }

    public override void ResetTrap()
    {
    }

    public override bool Died()
    {
        // Needs at least six buttons, and UpdateState must have run first or buttons is null;
        // death is the down button above 2.5.
        return buttons[DOWN].transform.position.y > 2.5;
    }

    public override Sequence[] GetAllSequences()
    {
        // Added in holds at 9 and 13 to make more variety for head
        return new [] {
            new Sequence("GU01", 0, new[] { FRONT, UP, BACK, DOWN, LEFT, RIGHT, UP}),
            new Sequence("GU02", 0, new[] { FRONT, UP, BACK, DOWN, LEFT, RIGHT, UP, FRONT, BACK, FRONT, BACK}),
            new Sequence("GU03", 0, new[] { FRONT, UP, BACK, DOWN, LEFT, RIGHT, UP, FRONT, BACK, FRONT, BACK, LEFT, RIGHT, LEFT, RIGHT})
        };
    }
}
