/*
 * Builds a random climber name from four word lists as adjective, first name, then prefix joined
 * to last name; picks "Quick", "Sam", "Mac", "Crag" give "Quick Sam MacCrag".
 */
using UnityEngine;

public class ClimbingNameGenerator {

    static string[] adjectives = {"Spiky", "Quick", "Tricky", "Sly", "Jumping", "Leaping", "Crusher", "Muscles", "Little", "Big", "Salty"};
    static string[] firstName = { "George", "Fred", "Ed", "Sam", "Joe", "Scott", "Tim", "Kyle", "Bob", "Zach", "Alex", "Ned", "Charlie", "Tommy", "Chris", "Adam", "Steve", "Leslie", "Brian", "Connie" };
    /// <summary>
    /// Some prefixes end in a space and others don't, which decides whether the last name is joined
    /// on or stands apart.
    /// </summary>
    static string[] prefix = { "De ", "Le ", "Mac", "El ", "Della ", "Fitz", "Von "};
    static string[] lastName = { "Climb", "Crag", "Crack", "Rock", "Ledge", "Cliff", "Arete", "Slab", "Yosemite", 
                                "Ondra", "Sharma", "Megos", "Honnold", "Choss", "Solo", "Dyno", "Ropes",  
                                "Carabiner", "GriGri", "Rappell", "Scalare", "Handhold", "Caldwell", "Crimp",
                                "Sloper", "Gaston", "SidePull", "Chalk", "CrashPad", "Dirtbag", "Runout" };
	public string CreateName()
	{
	    string name = ""
	                  + Rand(adjectives) + " "
	                  + Rand(firstName) + " "
	                  + Rand(prefix) + Rand(lastName);
        Debug.Log("Generated name: " + name);
	    return name;
	}

    private string Rand(string[] list)
    {
        // Random.Range with ints excludes the upper bound, so any index from 0 to Length-1 can be
        // chosen.
        return list[Random.Range(0, list.Length)];
    }
	// Update is called once per frame
	void Update () {
		
	}
}
