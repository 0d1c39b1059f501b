/*
 * Moves a trap object toward the sequencer's head position, but only while the sequencer says the
 * trap should go, and counts it as a kill once it is within 0.2 units. UpdateState has to be
 * called to refresh the target and the stored distance, which both sets the pace of movement and
 * decides Died. ResetTrap puts the trap back at its start point. GetSequence sets the speed from
 * the difficulty, then returns one of three fixed move sequences.
 */
using UnityEngine;


public class BombTrap : Trap
{
    private float distance = 10.0f;
    private bool playing;
    private float speed = 0.3f;
    private Vector3 headPosition;
    private Vector3 prevPosition;

    private void Start()
    {

    }

    private float lastCheck;
    

    private void Update()
    {
        if (playing)
        {
            // Dividing by the distance from the last UpdateState makes each Lerp cover about speed
            // units per second: distance 10, speed 0.3 and deltaTime 0.02 give a step of 0.0006,
            // which moves the trap 0.006 units.
            float step = Time.deltaTime * speed/distance;

            transform.position = Vector3.Lerp(transform.position, headPosition, step);
        }
        
    }

    public override void UpdateState(Sequencer seq)
    {
        playing = seq.TrapShouldGo();
        headPosition = seq.head.transform.position;
        distance = Vector3.Distance(transform.position, headPosition);
    }

    public override void ResetTrap()
    {
        transform.position = new Vector3(1, 4.5f, 1);
        // A distance of 10 keeps Died false until the next UpdateState.
        distance = 10f;
        headPosition = new Vector3(0,0,0);
    }

    public override Sequence GetSequence(int difficulty)
    {
        if (difficulty < 2)
        {
            speed = 0.3f;
        }
        else
        {
            speed = 0.5f;
        }

        // Only difficulties 0 to 2 index the three sequences, and any other value throws.
        return this.GetAllSequences()[difficulty];
    }

    public override bool Died()
    {
        return distance < 0.2f;
    }

    public override Sequence[] GetAllSequences()
    {
        Sequence s0 = new Sequence("BT01", 0, new int[] { Trap.FRONT, Trap.LEFT, Trap.FRONT, Trap.LEFT, Trap.UP, Trap.DOWN, Trap.UP, Trap.DOWN, Trap.UP, Trap.DOWN, Trap.FRONT, Trap.RIGHT, Trap.BACK, Trap.LEFT, Trap.DOWN });
        Sequence s1 = new Sequence("BT02", 0, new int[] { Trap.FRONT, Trap.LEFT, Trap.FRONT, Trap.LEFT, Trap.FRONT, Trap.LEFT, Trap.UP, Trap.DOWN, Trap.UP, Trap.DOWN, Trap.UP, Trap.DOWN, Trap.FRONT, Trap.RIGHT, Trap.FRONT, Trap.RIGHT, Trap.BACK, Trap.LEFT, Trap.BACK, Trap.LEFT, Trap.DOWN });
        Sequence s2 = new Sequence("BT03", 0, new int[] { Trap.FRONT, Trap.LEFT, Trap.FRONT, Trap.LEFT, Trap.FRONT, Trap.LEFT, Trap.UP, Trap.DOWN, Trap.UP, Trap.DOWN, Trap.UP, Trap.DOWN, Trap.FRONT, Trap.RIGHT, Trap.FRONT, Trap.RIGHT, Trap.BACK, Trap.LEFT, Trap.BACK, Trap.LEFT, Trap.DOWN });

        return new Sequence[] { s0, s1, s2 };
    }
}
