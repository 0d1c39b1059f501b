using UnityEngine;

public class CrusherTrap : Trap
{
    private bool playing;
    private float crushedTime = 0;
    private bool crushed;
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update () {
		if(playing)
        {
            // It should move down 1 unit every 15 seconds
            transform.position = transform.position - new Vector3(0, Time.deltaTime * 1f/15f, 0);
            if (crushed)
            {
                // crushedTime rises only while the crush test holds, and Died needs over a second
                // of it.
                crushedTime += Time.deltaTime; // You stay in for a second
            }
            else
            {
                crushedTime = 0;
            }
        }
	}

    public override void UpdateState(Sequencer seq)
    {
        playing = seq.TrapShouldGo();
        // Counts as crushed once the head is higher than 1.5 below the trap.
        crushed = (transform.position.y - 1.5) < seq.head.transform.position.y;
    }

    public override void ResetTrap()
    {
        // Reset height; the fall timing above depends on it.
        transform.position = new Vector3(0, 4.5f, 0);
        crushed = false;
        crushedTime = 0;
    }

    public override bool Died()
    {
        return crushedTime > 1;
    }

    public override Sequence[] GetAllSequences()
    {
        // Added in holds at 7 and at 9 to make more variety for head
        return new [] {
            // Pick a wall hold or solid wall
            new Sequence("CT01", 0, new[] { UP, DOWN, FRONT, LEFT, BACK, RIGHT, UP, DOWN, BACK}),
            // Use both wall holds or FRONT X 2 holds
            new Sequence("CT02", 0, new[] { UP, DOWN, FRONT, LEFT, BACK, RIGHT, UP, DOWN, BACK, FRONT, LEFT, BACK, RIGHT}),
            // Use both wall holds OR the back and front
            new Sequence("CT03", 0, new[] { UP, DOWN, FRONT, LEFT, BACK, RIGHT, UP, DOWN, BACK, FRONT, LEFT, BACK, RIGHT, DOWN, FRONT, BACK})
        };
    }
}
