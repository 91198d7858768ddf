/*
 * Runs a single match scene: it starts the chosen challenge, counts the timer down or shows the
 * star count in Endness mode, and handles win, game over, pause and scene changes. GlobalData is
 * the shared state, and OnPause gates the gameplay scripts; this class clears it only after the
 * tutorial, versus and ready screens. The static Restart, IsRespawn and RespawnSecond fields carry
 * a retry or respawn across a reload of the Game scene. A reload therefore skips the tutorial and
 * can resume the remaining time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

    public Image Bg;
    public Image EnemyLogo;

    public Sprite[] BgSprite;
    public Sprite[] EnemySprite;
    public Sprite SpriteTimerMode;

    public GameObject[] Games;

    public GameObject VsWindow;
    public GameObject Tutorial;
    public Animator BlackPanel;

    public GameObject ReadyWindow;
    public GameObject GameOverWindow;
    public GameObject WinGameWindow;
    public GameObject PauseWindow;

    public Text TimerTitle;
    public Text StarsTitle;

    public Animator Cam;

    public static bool Restart = false;

    public static bool IsRespawn;
    public static int RespawnSecond;

    public AudioSource HitSound;

    public GameObject PauseButton;
    public GameObject VideoButton;

    public int[] Stars = new int[6];

    public GameObject RecordPanel;

    int SecondTimer;
    float MlSecondTimer;
    void Start()
    {
        if(Restart)
        {
            // A reload from Restart or Respawn skips the tutorial and only shows the ready window
            // before unpausing.
            StartCoroutine(AllCorontine("RetryStart"));
        }

        TimerManager();
        InitGame();
        VideoButtonManager();
    }

    void Update ()
    {
        TimerBeggin();
        StarsManager();
        RecordManager();

        PauseButton.SetActive(!GlobalData.OnPause);
    }

    void InitGame()
    {
        BlackPanel.Play("BlackPanelOpen");
        EnemyLogo.sprite = EnemySprite[GlobalData.StartChallenge];

        if (!Restart)
        {
            Tutorial.SetActive(true);
        }

        InitBackground();

        // Only the game at index StartChallenge stays active, so Games must hold an entry for that
        // index.
        for (int i = 0; i < Games.Length; i++)
        {
            Games[i].SetActive(i == GlobalData.StartChallenge);
        }
    }

    void InitBackground()
    {
        // Only challenges 0 to 2 set a background, with 0 and 2 sharing the first sprite. Any
        // other index keeps the current one.
        switch (GlobalData.StartChallenge)
        {
            case 0:
                Bg.sprite = BgSprite[0];
                break;
            case 1:
                Bg.sprite = BgSprite[1];
                break;
            case 2:
                Bg.sprite = BgSprite[0];
                break;
        }
    }

    void VideoButtonManager()
    {
        VideoButton.SetActive(GlobalData.Mode == "Challenge");
    }
    /// <summary>
    /// In Challenge mode the record panel is hidden. In any other mode it shows the best star count
    /// saved for the current challenge.
    /// </summary>
    void RecordManager()
    {
        if (GlobalData.Mode == "Challenge")
        {
            if(RecordPanel.activeInHierarchy)
            {
                RecordPanel.SetActive(false);
            }
            return;
        }
        else if(!RecordPanel.activeInHierarchy)
        {
            RecordPanel.SetActive(true);
        }

        RecordPanel.transform.GetChild(0).GetComponent<Text>().text = GlobalData.StarsEndless[GlobalData.StartChallenge].ToString();
    }

    public void Button(string name)
    {
        switch (name)
        {
            case "CloseTutorial":
                StartCoroutine(AllCorontine("CloseTutorial"));
                break;
            case "Restart":
                StartCoroutine(AllCorontine("Restart"));
                break;
            case "Home":
                StartCoroutine(AllCorontine("Home"));
                break;
            case "Complite":
                StartCoroutine(AllCorontine("Complite"));
                break;
            case "Respawn":
                StartCoroutine(AllCorontine("Respawn"));
                break;
            // Pausing takes effect at once, while closing waits for the PauseClose animation
            // before resuming.
            case "OpenPause":
                GlobalData.OnPause = true;
                PauseWindow.SetActive(true);
                break;
            case "ClosePause":
                StartCoroutine(AllCorontine("ClosePause"));
                break;
        }
    }

    void TimerManager()
    {
        // Only Challenge mode sets a countdown. A respawn reload restores the seconds that were
        // left and clears the flag, so the next fresh load starts from the difficulty time.
        if(GlobalData.Mode == "Challenge")
        {
            if (IsRespawn)
            {
                SecondTimer = RespawnSecond;
                IsRespawn = false;
                return;
            }

            switch (GlobalData.Difficulty)
            {
                case "Easy":
                    SecondTimer = 10;
                    break;
                case "Normal":
                    SecondTimer = 20;
                    break;
                case "Hard":
                    SecondTimer = 25;
                    break;
            }
        }
    }
    void RespawnManager()
    {
        RespawnSecond = SecondTimer;
        IsRespawn = true;
    }

    void TimerBeggin()
    {
        if(GlobalData.Mode == "Endness")
        {
            TimerTitle.transform.parent.gameObject.SetActive(false);
            StarsTitle.transform.parent.gameObject.SetActive(true);
            StarsTitle.text = Stars[GlobalData.StartChallenge].ToString();
            return;
        }
        else
        {
            TimerTitle.transform.parent.gameObject.SetActive(true);
            StarsTitle.transform.parent.gameObject.SetActive(false);
        }

        // MlSecondTimer runs from 60 down to 0 at 60 per second, so the text shows whole seconds
        // and sixtieths, such as 7:30.
        TimerTitle.text = SecondTimer + ":" + MlSecondTimer.ToString("00");

        if (GlobalData.OnPause)
        {
            return;
        }
        // The timer starts with MlSecondTimer at 0, so the first frame drops the seconds by one.
        // Easy goes from 10 to 9 at once and reaches −1 after about ten seconds, which wins the
        // round.
        if (SecondTimer >= 0)
        {
            if (MlSecondTimer > 0)
            {
                MlSecondTimer -= Time.deltaTime * 60;
            }
            else
            {
                SecondTimer -= 1;
                MlSecondTimer = 60;
            }
        }
        //End Game.
        else
        {
            // The count is incremented on every win, so the new-level flag is raised only while it
            // still reads 1 in Challenge mode.
            if (GlobalData.OpenTypeGame[GlobalData.StartChallenge] == 1 && (GlobalData.Mode == "Challenge"))
            {
                GlobalData.NewLevelOpened = GlobalData.StartChallenge;
                GlobalData.NewLevel = true;
            }

            GlobalData.OpenTypeGame[GlobalData.StartChallenge] += 1;
            
            Cam.Play("CameraShake");
            GlobalData.OnPause = true;

            SecondTimer = 0;
            MlSecondTimer = 0;

            WinGameWindow.SetActive(true);

            SaveData();
        }
    }

    /// <summary>
    /// Copies any current star count that beats the stored best into GlobalData each frame. Stars
    /// must be at least as long as StarsEndless.
    /// </summary>
    void StarsManager()
    {
        for (int i = 0; i < GlobalData.StarsEndless.Length; i++)
        {
            if(Stars[i] > GlobalData.StarsEndless[i])
            {
                GlobalData.StarsEndless[i] = Stars[i];
            }
        }
    }

    /// <summary>
    /// Writes each challenge's open count and best stars to PlayerPrefs under keys ending in the
    /// index. StarsEndless must be at least as long as OpenTypeGame.
    /// </summary>
    void SaveData()
    {
        for (int i = 0; i < GlobalData.OpenTypeGame.Length; i++)
        {
            PlayerPrefs.SetInt("OpenTypeGame" + i, GlobalData.OpenTypeGame[i]);
            PlayerPrefs.SetInt("StarsEndless" + i, GlobalData.StarsEndless[i]);
        }
    }

    //GameOver manager.
    public void GameOver()
    {
        HitSound.Play();
        // The coroutine pauses play at once and shows the game-over window a second later.
        StartCoroutine(AllCorontine("GameOver"));
        FindObjectOfType<Admob_Runner>().ShowInterstitial();
    }

    //Corontine.
    IEnumerator AllCorontine(string _type)
    {
        switch (_type)
        {
            // Setting the static Restart before reloading makes the new scene skip the tutorial.
            // The 0.4 s wait lets BlackPanelClose play first.
            case "Restart":
                BlackPanel.Play("BlackPanelClose");
                Restart = true;

                yield return new WaitForSeconds(0.4f);
                SceneManager.LoadScene("Game");
                break;
            case "Home":
                BlackPanel.Play("BlackPanelClose");

                yield return new WaitForSeconds(0.4f);
                SceneManager.LoadScene("Main");
                break;
            case "Complite":
                BlackPanel.Play("BlackPanelClose");

                yield return new WaitForSeconds(0.4f);
                SceneManager.LoadScene("Main");
                break;
            // The first start runs in this order: close the panel, swap the tutorial for the
            // versus window, show versus for 2.8 s, show ready for 2 s. Only then is OnPause
            // cleared so play begins.
            case "CloseTutorial":
                BlackPanel.Play("BlackPanelClose");

                yield return new WaitForSeconds(0.4f);
                Tutorial.SetActive(false);
                VsWindow.SetActive(true);
                BlackPanel.Play("BlackPanelOpen");

                yield return new WaitForSeconds(2.8f);
                VsWindow.SetActive(false);
                ReadyWindow.SetActive(true);
                yield return new WaitForSeconds(2);
                ReadyWindow.SetActive(false);

                GlobalData.OnPause = false;
                break;
            case "RetryStart":
                ReadyWindow.SetActive(true);
                yield return new WaitForSeconds(2);
                ReadyWindow.SetActive(false);

                GlobalData.OnPause = false;
                Restart = false;
                break;
            // RespawnManager stores the seconds left before the reload so TimerManager can resume
            // from them.
            case "Respawn":
                BlackPanel.Play("BlackPanelClose");
                Restart = true;

                RespawnManager();
                yield return new WaitForSeconds(0.4f);
                SceneManager.LoadScene("Game");
                break;
            case "GameOver":
                // Pausing first stops the player, the enemies and the timer before the save and
                // the delayed game-over window.
                GlobalData.OnPause = true;
                SaveData();
                Cam.Play("CameraShake");

                yield return new WaitForSeconds(1f);
                GameOverWindow.SetActive(true);
                break;
            case "ClosePause":
                PauseWindow.GetComponent<Animator>().Play("PauseClose");
                yield return new WaitForSeconds(1);

                GlobalData.OnPause = false;
                PauseWindow.SetActive(false);
                break;
        }
    }
}
