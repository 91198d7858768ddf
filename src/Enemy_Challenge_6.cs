/*
 * Drives one cannon. Every frame the barrel snaps to an animated anchor and turns toward the
 * player. Every two unpaused seconds a random pose animation plays and a shot follows half a
 * second later.
 */
using System.Collections;
using UnityEngine;

public class Enemy_Challenge_6 : MonoBehaviour {

    public GameObject Bullet;

    public Transform Cannon;
    public Transform Player;
    public Transform targetPos;
    public Transform FirePos;
    public Animator camAnim;

    public string NameAnimation;
    public float ZRot;

    float timerChangePose;

	void Update ()
    {
        CannonTarget();
        TargetPlayer();
    }

    void CannonTarget()
    {
        if(GlobalData.OnPause)
        {
            return;
        }

        if (timerChangePose > 0)
        {
            timerChangePose -= Time.deltaTime;
        }
        else
        {
            ChangePose();
            StartCoroutine(Attack());
            timerChangePose = 2f;
        }
    }

    void ChangePose()
    {
        // The upper bound is exclusive, so the animation played is NameAnimation followed by 1, 2
        // or 3.
        int rpos = Random.Range(1, 4);
        GetComponent<Animator>().Play(NameAnimation + rpos);
    }

    float RotZ;
    void TargetPlayer()
    {
        Cannon.position = targetPos.position;
        Vector3 difference = Player.position - Cannon.position;
        difference.Normalize();

        RotZ = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
        // ZRot offsets the sprite's resting angle, and the parent's z rotation is subtracted so
        // the world angle comes out right. A player straight above gives 90°, so with ZRot −90 and
        // an unrotated parent the local z is 0.
        Cannon.localRotation = Quaternion.Euler(0, 0, RotZ + ZRot - Cannon.parent.eulerAngles.z);
    }

    IEnumerator Attack()
    {
        yield return new WaitForSeconds(0.5f);
        camAnim.Play("CameraShake");

        GetComponent<AudioSource>().Play();

        GameObject _bullet = Instantiate(Bullet, FirePos.position, FirePos.rotation);
        _bullet.GetComponent<Rigidbody2D>().AddForce(FirePos.up * 500);
        _bullet.transform.Rotate(0, 0, 15);
        Destroy(_bullet, 5);
    }
}
