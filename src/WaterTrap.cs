/*
 * A trap whose water rises at 1/15 unit per second while the sequencer says the trap should run.
 * It reports a death once the head has stayed below the water for more than three seconds. The
 * sequencer supplies the running flag and the head position through UpdateState, and ResetTrap
 * puts the water back just below y = 0.
 */
using UnityEngine;

public class WaterTrap : Trap
{
    bool playing;
    float underWaterTime;
    bool underWater;

    void Start(){

    }

    void Update()
    {

        if(playing) {

            // At this rate the water takes about 22.7 seconds of active play to rise from its
            // start to a head at y = 1.5.
            this.transform.position +=  new Vector3(0f, Time.deltaTime * (1f / 15f), 0f);

            if(underWater){
                underWaterTime += Time.deltaTime;

                return;
            }
            else {
                // Leaving the water resets the count, so the three seconds must be continuous;
                // while not playing, the timer is frozen.
                underWaterTime = 0f;
            }
        }
    }

    public override void UpdateState(Sequencer seq) {
        playing = seq.TrapShouldGo();
        // The head counts as underwater when the water object's position is above the head's
        // position.
        underWater = this.transform.position.y > seq.head.transform.position.y;
    }

    public override void ResetTrap() {
        this.transform.position = new Vector3(0f, -0.01f, 0f);
        underWater = false;
        underWaterTime = 0f;
    }

    public override bool Died() {
        return underWaterTime > 3f;
    }

    public override Sequence[] GetAllSequences() {

        return new Sequence[]{
            new Sequence("WT01", 
                0, new int[]{ Trap.FRONT, Trap.BACK, Trap.LEFT, Trap.RIGHT, Trap.UP, Trap.DOWN, Trap.UP, Trap.LEFT, Trap.BACK, Trap.DOWN, Trap.UP, Trap.DOWN, Trap.RIGHT}),
            new Sequence("WT02", 
                0, new int[]{Trap.FRONT, Trap.RIGHT, Trap.BACK, Trap.LEFT, Trap.FRONT, Trap.RIGHT, Trap.DOWN, Trap.BACK, Trap.DOWN, Trap.LEFT, Trap.DOWN, Trap.FRONT, Trap.DOWN, Trap.UP, Trap.DOWN, Trap.UP, Trap.DOWN}),
            new Sequence("WT03", 
                0, new int[]{Trap.FRONT, Trap.RIGHT, Trap.BACK, Trap.LEFT, Trap.FRONT, Trap.RIGHT, Trap.DOWN, Trap.BACK, 
                Trap.DOWN, Trap.LEFT, Trap.DOWN, Trap.FRONT, Trap.DOWN, Trap.LEFT, Trap.DOWN, Trap.BACK, Trap.DOWN, Trap.RIGHT, Trap.DOWN, Trap.UP, Trap.DOWN, Trap.UP, Trap.DOWN})
        };
    }

}
