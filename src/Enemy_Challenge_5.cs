/*
 * Keeps one star on the field in Endness mode. Whenever no star exists and the game is unpaused, a
 * one-second countdown runs and then a star spawns at a random x between −2 and 2.
 */
using UnityEngine;

public class Enemy_Challenge_5 : MonoBehaviour {

    public GameObject Star;
    private GameObject SpawnStar;

    float SpawnStarTimer = 1;

    void Update ()
    {
        if (GlobalData.Mode == "Endness")
        {
            SpawnStars();
        }
    }

    void SpawnStars()
    {
        if (GlobalData.OnPause)
        {
            return;
        }

        if (SpawnStar != null)
        {
            return;
        }

        if (SpawnStarTimer > 0)
        {
            SpawnStarTimer -= Time.deltaTime;
        }
        else
        {
            SpawnStar = Instantiate(Star, new Vector2(Random.Range(-2f, 2f), -1.33f), Quaternion.identity);
            SpawnStarTimer = 1f;
        }
    }
}
