/*
 * Turns a projectile into an explosion when it hits Ground or Player. A Player hit while unpaused
 * also ends the game and plays the player's death animation.
 */
using UnityEngine;

public class BulletCh6 : MonoBehaviour {

    public GameObject BoomEffect;

    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.collider.tag == "Ground")
        {
            Instantiate(BoomEffect, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }

        if(other.collider.tag == "Player")
        {
            Instantiate(BoomEffect, transform.position, Quaternion.identity);
            Destroy(gameObject);

            // Destroy takes effect at the end of the frame, so the checks below still run after
            // it.
            if (GlobalData.OnPause)
            {
                return;
            }

            FindObjectOfType<GameManager>().GameOver();
            other.gameObject.GetComponent<Animator>().Play("PlayerDeath_Ch1");
        }
    }
}
