/*
 * Base for traps driven by a Sequencer, each offering step sequences by difficulty; the six
 * constants name directions 0 to 5.
 */
using UnityEngine;

public class Sequence {
    public int[] sequence;
    public string id;
    public int difficulty;

    public Sequence(string id, int difficulty, int[] sequence) {
        this.id = id;
        this.difficulty = difficulty;
        this.sequence = sequence;
    }
}

public abstract class Trap : MonoBehaviour {
    internal static int FRONT = 0;
    internal static int BACK = 1;
    internal static int LEFT = 2;
    internal static int RIGHT = 3;
    internal static int UP = 4;
    internal static int DOWN = 5;

    public abstract void UpdateState(Sequencer seq);
    public abstract void ResetTrap();
    public abstract bool Died();

    public abstract Sequence[] GetAllSequences();

    public virtual Sequence GetSequence(int difficulty) {
        // Difficulty is used directly as an array index, so it must lie within GetAllSequences.
        return GetAllSequences()[difficulty];
    }
}
