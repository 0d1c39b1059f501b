/*
 * Serializable description of a climbing route: rating and letter, holds as HoldInfo records,
 * instruction texts with positions, extra wall blocks, a finish position and an environment offset
 * and rotation.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Route {
    public int rating = 10;
    public char letter = 'a';
    public List<HoldInfo> holds;

    public string name;
    public string uuid;
    public string author;
    public string description = "";

    public bool redpointed;

    public List<Instruction> instructions;

    public List<ExtraWall> extraWalls;

    public float finishX;
    public float finishY;
    public float finishZ;

    public float envX;
    public float envZ;
    public float envRotation;

    public string skey;
    public string gkey;
}

[System.Serializable]
public class Instruction {
    public string text;
    public float x;
    public float y;
    public float z;
}

/// <summary>
/// Position, rotation angles and scale of one extra wall block.
/// </summary>
[System.Serializable]
public class ExtraWall {
    public float x;
    public float y;
    public float z;
    public float rx;
    public float ry;
    public float rz;
    public float sx;
    public float sy;
    public float sz;
}
