using UnityEngine;

public class Star : MonoBehaviour {

    void OnTriggerEnter2D(Collider2D other)
    {
        // The player picks the star up: one more for this challenge, and the spawner makes the next.
        if (other.tag == "Player")
        {
            FindObjectOfType<GameManager>().Stars[GlobalData.StartChallenge] += 1;
            Destroy(gameObject);
        }
    }
}
