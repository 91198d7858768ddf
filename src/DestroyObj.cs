/*
 * Removes its own GameObject Delay seconds after it starts.
 */
using UnityEngine;

public class DestroyObj : MonoBehaviour {

    public float Delay;

    void Start()
    {
        Destroy(gameObject, Delay);
    }
}
