/*
 * Runs the cannon stage. Start enables the cannons for the current difficulty. In Endness mode,
 * each frame keeps a star respawning and raises the difficulty every 14 seconds until Hard,
 * applying the cannon set again each time. All timers freeze while GlobalData.OnPause is set.
 */
using UnityEngine;

public class Challenge_6_Manager : MonoBehaviour {

    public GameObject[] Cannons;

    public GameObject Star;
    private GameObject SpawnStar;

    float SpawnStarTimer = 1;

    void Start()
    {
        CannonsManager();
    }

    void Update ()
    {
        if(GlobalData.Mode == "Endness")
        {
            SpawnStars();
            SpawnEndless();
        }
	}

    void SpawnStars()
    {
        if(GlobalData.OnPause)
        {
            return;
        }

        // Only one star exists at a time. A destroyed star compares equal to null in Unity, which
        // lets the one-second countdown below start again.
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

    float TimerEndless = 14;
    void SpawnEndless()
    {
        if (GlobalData.OnPause)
        {
            return;
        }

        // Hard is the last step, so the escalation timer stops once it is reached.
        if(GlobalData.Difficulty == "Hard")
        {
            return;
        }

        if (TimerEndless > 0)
        {
            TimerEndless -= Time.deltaTime;
        }
        else
        {
            if (GlobalData.Difficulty == "Easy")
            {
                GlobalData.Difficulty = "Normal";
            }
            else if(GlobalData.Difficulty == "Normal")
            {
                GlobalData.Difficulty = "Hard";
            }

            CannonsManager();
            TimerEndless = 14;
        }
    }
    /// <summary>
    /// Turns the three cannons on or off by difficulty. Cannons needs at least three entries, and
    /// an unknown difficulty changes nothing.
    /// </summary>
    void CannonsManager()
    {
        switch (GlobalData.Difficulty)
        {
            case "Easy":
                Cannons[0].SetActive(true);
                Cannons[1].SetActive(false);
                Cannons[2].SetActive(false);
                break;
            case "Normal":
                Cannons[0].SetActive(true);
                Cannons[1].SetActive(true);
                Cannons[2].SetActive(true);
                break;
            case "Hard":
                Cannons[0].SetActive(true);
                Cannons[1].SetActive(true);
                Cannons[2].SetActive(true);
                break;
        }
    }
}
