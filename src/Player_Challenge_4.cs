/*
 * Controls the jumping player. Holding the pointer slides it toward the pointer's x, and releasing
 * while grounded jumps toward the facing side. An Enemy collision knocks it away spinning and ends
 * the game. Facing comes from frame-to-frame movement, the sprite switches between ground and air,
 * and a shadow tracks x and fades with height.
 */
using UnityEngine;

public class Player_Challenge_4 : MonoBehaviour {

    Rigidbody2D rb;
    Camera mainCam;
    public Transform Shadow;
    public Sprite[] PlayerSprite;

    SpriteRenderer sr;
    void Start()
    {
        mainCam = Camera.main;
        rb = GetComponent<Rigidbody2D>();
        sr = GetComponent<SpriteRenderer>();
    }

    Vector2 Speed;
    Vector2 _lastPos;
    void Update()
    {
        PlayerFlip();
        Move();
        Jump();
        ShadowManager();

        if(_death)
        {
            transform.Rotate(0, 0, 25);
        }

        if(IsGround)
        {
            sr.sprite = PlayerSprite[0];
        }
        else if (!IsGround)
        {
            sr.sprite = PlayerSprite[1];
        }
    }

    void ShadowManager()
    {
        Shadow.transform.position = new Vector2(transform.position.x, Shadow.transform.position.y);
        // Alpha is 0.7 minus half the height above the shadow: 0.4 up gives 0.5, and from 1.4 up
        // the shadow is fully clear.
        Shadow.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0.7f - Vector2.Distance(transform.position, Shadow.transform.position) * 0.5f);
    }

    void Move()
    {
        if(GlobalData.OnPause)
        {
            return;
        }

        if(_death)
        {
            return;
        }

        if(Input.GetMouseButton(0))
        {
            // Each frame closes about deltaTime × 10 of the gap, for example a sixth of it at 60
            // fps. The y value is kept, so only x follows the pointer.
            transform.position = Vector2.Lerp(transform.position, new Vector2(mainCam.ScreenToWorldPoint(Input.mousePosition).x, transform.position.y), Time.deltaTime * 10);
        }
    }

    void PlayerFlip()
    {
        // Speed is derived from the change in position, so a frame without horizontal movement
        // leaves the facing as it was.
        Speed = ((Vector2)transform.position - _lastPos) / Time.deltaTime;
        _lastPos = transform.position;

        if (Speed.x < 0)
        {
            sr.flipX = true;
        }
        else if (Speed.x > 0)
        {
            sr.flipX = false;
        }
    }

    bool IsGround;
    void Jump()
    {
        if (GlobalData.OnPause)
        {
            return;
        }

        if (!IsGround)
        {
            return;
        }

        if (_death)
        {
            return;
        }

        // Any release counts, including the end of a drag.
        if (Input.GetMouseButtonUp(0))
        {
            if (!sr.flipX)
            {
                rb.AddForce(new Vector2(90, 175));
            }
            else
            {
                rb.AddForce(new Vector2(-90, 175));
            }
        }
    }

    bool _death;
    void Death()
    {
        _death = true;

        // The knock-back pushes opposite to the facing, and Update then spins the body 25° per
        // frame.
        if (!sr.flipX)
        {
            rb.AddForce(new Vector2(-600, 600));
        }
        else
        {
            rb.AddForce(new Vector2(600, 600));
        }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.collider.tag == "Enemy")
        {
            if (GlobalData.OnPause)
            {
                return;
            }

            Death();
            FindObjectOfType<GameManager>().GameOver();
        }

        if (other.collider.tag == "Ground")
        {
            IsGround = true;
        }
    }

    void OnCollisionExit2D(Collision2D other)
    {
        if (other.collider.tag == "Ground")
        {
            IsGround = false;
        }
    }
}
