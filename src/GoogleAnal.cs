using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// If enabled this script will send Google Analytics commands on scene changes to log a virtual pageview
/// </summary>
public class GoogleAnal : MonoBehaviour
{
	/// <summary>
	/// Must be assigned in the inspector; Start uses it without a null check.
	/// </summary>
	public GoogleAnalyticsV4 Gav4;
	/// <summary>
	/// Send scene name to GA on start
	/// </summary>
	void Start ()
	{
		Gav4.LogScreen(SceneManager.GetActiveScene().name);
	}
}
