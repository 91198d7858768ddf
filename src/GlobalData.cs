/*
 * Holds state shared across scenes for the app's lifetime. OnPause starts true, so gameplay stays
 * frozen until GameManager clears it, and the six-entry arrays are indexed by StartChallenge.
 */
using UnityEngine;

public static class GlobalData
{
    public static int NewLevelOpened;
    public static bool NewLevel;
    public static int[] OpenTypeGame = { 1, 1, 1, 1, 1, 1 };
    public static int[] OpenTypeGameEndness = { 0, 0, 0, 0, 0, 0 };
    public static int[] StarsEndless = new int[6];
    public static int StartChallenge = 2;
    public static string Mode = "Challenge";

    public static bool OnPause = true;
    public static string Difficulty = "Easy";
}
