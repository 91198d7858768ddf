// Stand-in for the GoogleAnalyticsV4 analytics plug-in: sends nothing and writes the logged screen's
// name out.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void LogScreen(string title)
    {
        Engine.Log("screen " + title);
    }
}
