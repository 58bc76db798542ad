/*
 * An empty MonoBehaviour whose Start and Update do nothing, followed by bodies for a guessing
 * game: a start request with a coin id and a guessed number, and an info query returning a result
 * and a guess count.
 */
using UnityEngine;


public class PK_Guess : MonoBehaviour {

    void Start () {
	
	}
	
	void Update () {
	
	}
}

public class C2S_Guess_Start
{
    public int coinID;
    public int guessNum;
}

public class S2C_Guess_Start
{
    public int result;
    public int guessResult;
}

public class C2S_Guess_Info
{
}

public class S2C_Guess_Info
{
    public int result;
    public int guessCount;
}
