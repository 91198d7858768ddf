// Stand-in for the ad service's runner: shows no ad and writes one line that an interstitial was
// asked for.
using UnityEngine;

public class Admob_Runner : MonoBehaviour
{
    public void ShowInterstitial()
    {
        Engine.Log("interstitial asked");
    }
}
