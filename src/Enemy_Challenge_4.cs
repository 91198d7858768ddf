/*
 * Throws fruit at the player in a repeating cycle. A countdown shows a warning at a randomly
 * chosen spawn point in its last second. Attack then launches a fruit with a random sprite from
 * that side and restarts the cycle at three seconds. In Endness mode it also keeps one star on the
 * field.
 */
using UnityEngine;

public class Enemy_Challenge_4 : MonoBehaviour {

    public GameObject Fruit;
    public Transform[] SpawnPoint;
    public Sprite[] fruitSprite;

    public GameObject Star;
    private GameObject SpawnStar;

    float TimerSpawn = 1;
    int rPos;
    int rSprite;

    float SpawnStarTimer = 1;

    bool _warningShow;

	void Update ()
    {
        // Pressing F fires Attack at once, outside the pause check, using whatever side and sprite
        // were last picked.
        if(Input.GetKeyDown(KeyCode.F))
        {
            Attack();
        }

        Generate();
    }

    void Generate()
    {
        if (GlobalData.Mode == "Endness")
        {
            SpawnStars();
        }


        if (GlobalData.OnPause)
        {
            return;
        }

        if (TimerSpawn > 0)
        {
            TimerSpawn -= Time.deltaTime;
            // Checking that neither warning is active stops a new side from being picked every
            // frame once one is shown.
            if (TimerSpawn <= 1 && !SpawnPoint[0].GetChild(0).gameObject.activeInHierarchy && !SpawnPoint[1].GetChild(0).gameObject.activeInHierarchy)
            {
                ShowWarning();
            }
        }
        else
        {
            Attack();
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
            SpawnStar = Instantiate(Star, new Vector2(Random.Range(-2f, 2f), -0.81f), Quaternion.identity);
            SpawnStarTimer = 1f;
        }
    }

    void ShowWarning()
    {
        rPos = Random.Range(0, 2);
        rSprite = Random.Range(0, fruitSprite.Length);
        SpawnPoint[rPos].GetChild(0).gameObject.SetActive(true);
    }
    
    void Attack()
    {
        SpawnPoint[rPos].GetChild(0).gameObject.SetActive(false);

        GameObject _fruit = Instantiate(Fruit, SpawnPoint[rPos].position, Quaternion.identity);
        _fruit.GetComponent<SpriteRenderer>().sprite = fruitSprite[rSprite];
        // Spawn point 0 pushes the fruit right and point 1 pushes it left. The fruit is removed
        // after 3 seconds.
        switch (rPos)
        {
            case 0:
                _fruit.GetComponent<Rigidbody2D>().AddForce(new Vector2(200, 0));
                break;
            case 1:
                _fruit.GetComponent<Rigidbody2D>().AddForce(new Vector2(-200, 0));
                break;
        }
        Destroy(_fruit, 3f);
        TimerSpawn = 3;
    }
}
