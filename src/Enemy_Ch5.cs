/*
 * Moves an enemy diagonally across the screen. Each frame it draws itself in front of or behind
 * the player by height, measures its distance to the screen's side edges, and sets its Rigidbody2D
 * velocity. The horizontal direction flips near an edge, the vertical direction flips on touching
 * a Wall trigger, and the vertical speed is picked once from the difficulty.
 */
using UnityEngine;

public class Enemy_Ch5 : MonoBehaviour {

    float bodySizeX;

    float camSizeX;
    float borderRight;

    float borderLeft;

    float SpeedMoveUp;

    Transform player;
    Rigidbody2D rb;
    SpriteRenderer sr;
    Camera mainCam;

    bool upper = true;

	void Start ()
    {
        player = GameObject.FindWithTag("Player").transform;
        rb = GetComponent<Rigidbody2D>();
        sr = GetComponent<SpriteRenderer>();
        mainCam = Camera.main;
        DifficultyManager();
    }
	
	void Update ()
    {
        LayoutManager();
        WallDetect();
        Move();
	}

    void WallDetect()
    {
        bodySizeX = sr.sprite.bounds.size.x;
        // Half the visible width in world units, measured from world x = 0. For example,
        // orthographicSize 5 on a 1080×1920 screen gives 2.8125; a sprite 1 wide at x = 2 then
        // gets borderRight = |2 + 0.5 − 2.8125| = 0.3125 and borderLeft = 2 − 0.5 + 2.8125 =
        // 4.3125.
        camSizeX = mainCam.orthographicSize * Screen.width / Screen.height;
        borderRight = transform.position.x + (bodySizeX * 0.5f) - camSizeX;
        borderLeft = transform.position.x - (bodySizeX * 0.5f) + camSizeX;

        if (borderRight < 0)
        {
            borderRight = -borderRight;
        }

        if (borderLeft < 0)
        {
            borderLeft = -borderLeft;
        }
    }

    /// <summary>
    /// A difficulty outside the three cases leaves SpeedMoveUp at 0, so the enemy then moves only
    /// sideways.
    /// </summary>
    void DifficultyManager()
    {
        switch (GlobalData.Difficulty)
        {
            case "Easy":
                SpeedMoveUp = Random.Range(0.8f, 1.1f);
                break;
            case "Normal":
                SpeedMoveUp = Random.Range(1.1f, 1.5f);
                break;
            case "Hard":
                SpeedMoveUp = Random.Range(1.5f, 1.8f);
                break;
        }
    }

    void LayoutManager()
    {
        if (transform.position.y > player.position.y)
        {
            sr.sortingOrder = -1;
        }
        else if(transform.position.y < player.position.y)
        {
            sr.sortingOrder = 1;
        }
    }

    void Move()
    {
        if(GlobalData.OnPause)
        {
            rb.velocity = new Vector2(0, 0);
            return;
        }

        // flipX also serves as the direction flag: false moves right at 1 unit per second and true
        // moves left.
        if (borderLeft <= 0.1f)
        {
            sr.flipX = false;
        }
        else if (borderRight <= 0.1f)
        {
            sr.flipX = true;
        }

        switch (sr.flipX)
        {
            case false:
                if(upper)
                {
                    rb.velocity = new Vector2(1, SpeedMoveUp);
                }
                else
                {
                    rb.velocity = new Vector2(1, -SpeedMoveUp);
                }
                break;
            case true:
                if (upper)
                {
                    rb.velocity = new Vector2(-1, SpeedMoveUp);
                }
                else
                {
                    rb.velocity = new Vector2(-1, -SpeedMoveUp);
                }
                break;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Wall")
        {
            upper = !upper;
        }
    }
}
