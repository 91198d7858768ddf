/*
 * Controls a player that only slides along x toward a held pointer. Touching an Enemy trigger
 * while unpaused pauses play, plays the death animation and ends the game.
 */
using UnityEngine;

public class Player_Challenge_5 : MonoBehaviour {

    Camera mainCam;
    SpriteRenderer sr;
    Animator anim;

    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        mainCam = Camera.main;
        anim = GetComponent<Animator>();
    }

    Vector2 Speed;
    Vector2 _lastPos;
    void Update()
    {
        PlayerFlip();
        Move();
    }

    void PlayerFlip()
    {
        Speed = ((Vector2)transform.position - _lastPos) / Time.deltaTime;
        _lastPos = transform.position;

        // Zero movement counts as leftward, so a player standing still faces flipped.
        if (Speed.x <= 0)
        {
            sr.flipX = true;
        }
        else
        {
            sr.flipX = false;
        }
    }

    void Move()
    {
        if(GlobalData.OnPause)
        {
            return;
        }

        if(Input.GetMouseButton(0))
        {
            transform.position = Vector2.Lerp(transform.position, new Vector2(mainCam.ScreenToWorldPoint(Input.mousePosition).x, transform.position.y), Time.deltaTime * 10);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Enemy")
        {
            if (GlobalData.OnPause)
            {
                return;
            }

            // Pausing at once makes any further Enemy trigger return early, so GameOver runs once.
            GlobalData.OnPause = true;
            anim.Play("PlayerDeath_Ch1");
            FindObjectOfType<GameManager>().GameOver();
        }
    }
}
