/*
 * Runs one GamePlay scene. Awake applies the saved sound and quality settings, registers the
 * shared instance, then reads "LevelNo" and opens the matching level with time frozen behind an
 * objective panel. A delayed call to the level's cutscene-end method enables the controls and
 * moves the player to that level's start point. The remaining public methods drive the pause, fail
 * and complete dialogs through Time.timeScale, and move between scenes while keeping progress in
 * PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class GameManager : MonoBehaviour {

    public GameObject lobbyenemy;
    public GameObject L1_Enemy;
    public GameObject L3_Enemy;
    public GameObject L4_Enemy;
    public GameObject lobbyenemyStrtpoint;
    public GameObject L1_EnemyStrtpoint;
    public GameObject L3_EnemyStrtpoint;
    public GameObject L4_EnemyStrtpoint;
    public GameObject bloodimg;
    public GameObject Revive_Dialouge;
    public GameObject NoVideoAvailableDialogue;
    public GameObject Pause_Dialouge_Box;
    public GameObject Level_Complete_Dialogbox;
    public GameObject Level_Fail;
    /// <summary>
    /// Indexed 0 to 3 for levels 1 to 4, the same order as Levels and the objective panel's
    /// children.
    /// </summary>
    public GameObject[] Level_start_point;
    /// <summary>
    /// Read from "LevelNo" in Awake. Only 1 to 4 start a level; any other value activates nothing.
    /// </summary>
    int levelNo;
    public GameObject[] Levels;
    public int temp;
    public GameObject Objective;
    public int quality;
    public GameObject Player;
    public GameObject Plusmark;
    public GameObject[] CutSceneCam;
    public GameObject controlls;
    public static GameManager _Obj;
    int sound;
    public GameObject[] audiosource;

    /// <summary>
    /// Returns the registered instance. If none is set it searches the scene, and only when that
    /// also fails does it create a new GameObject carrying a fresh GameManager.
    /// </summary>
    public static GameManager instance
    {
        get
        {
            if (_Obj == null)
            {
                _Obj = FindObjectOfType(typeof(GameManager)) as GameManager;
                if (_Obj == null)
                {
                    _Obj = new GameObject("GameManager").AddComponent<GameManager>();
                }
            }
            return _Obj;
        }
    }



    public void Awake()
    {
        Myads.instance.ShowInterstitial();
        Debug.Log("Show Ads");
        Time.timeScale = 1;
        // A missing key reads as 0, which mutes both sources. Values other than 0 or 1 leave them
        // as set in the scene. audiosource needs at least two elements.
        sound = PlayerPrefs.GetInt("Sound");
        if (sound == 0)
        {
            audiosource[0].GetComponent<AudioSource>().enabled = false;
            audiosource[1].GetComponent<AudioSource>().enabled = false;
        }
        if (sound == 1)
        {
            audiosource[0].GetComponent<AudioSource>().enabled = true;
            audiosource[1].GetComponent<AudioSource>().enabled = true;
        }

        quality = PlayerPrefs.GetInt("qualitylvl");
        // The first manager to wake registers itself. A later one destroys its own GameObject,
        // though the rest of this Awake still runs, because Destroy takes effect at the end of the
        // frame.
        if (_Obj == null)
        {
            _Obj = gameObject.GetComponent<GameManager>();

        }
        else if (this != _Obj)
        {
            Destroy(gameObject);
        }
        QualitySettings.SetQualityLevel(quality);
        levelNo = PlayerPrefs.GetInt("LevelNo");
        Debug.Log(levelNo);
        levelsActive();
    }
    /// <summary>
    /// Unlike the other three levels, level 1 hides the separate CutSceneCam[0] rather than the
    /// first child of its level object.
    /// </summary>
    void L1_cutsceneEnd()
    {
        CutSceneCam[0].SetActive(false);
        controlls.SetActive(true);
        Player.SetActive(true);
        Plusmark.SetActive(true);
        Player.transform.position = Level_start_point[0].transform.position;
        Player.transform.rotation = Level_start_point[0].transform.rotation;
        Myads.instance.ShowInterstitial();
        Debug.Log("Show Ads");

    }
    void L2_cutsceneEnd()
    {
        Levels[1].transform.GetChild(0).gameObject.SetActive(false);
        controlls.SetActive(true);
        Player.SetActive(true);
        Plusmark.SetActive(true);
        Player.transform.position = Level_start_point[1].transform.position;
        Player.transform.rotation = Level_start_point[1].transform.rotation;
        Myads.instance.ShowInterstitial();
        Debug.Log("Show Ads");
    }
    void L3_cutsceneEnd()
    {
        Levels[2].transform.GetChild(0).gameObject.SetActive(false);
        controlls.SetActive(true);
        Player.SetActive(true);
        Plusmark.SetActive(true);
        Player.transform.position = Level_start_point[2].transform.position;
        Player.transform.rotation = Level_start_point[2].transform.rotation;
        Myads.instance.ShowInterstitial();
        Debug.Log("Show Ads");

    }
    void L4_cutsceneEnd()
    {
        Levels[3].transform.GetChild(0).gameObject.SetActive(false);
        controlls.SetActive(true);
        Player.SetActive(true);
        Plusmark.SetActive(true);
        Player.transform.position = Level_start_point[3].transform.position;
        Player.transform.rotation = Level_start_point[3].transform.rotation;
        Myads.instance.ShowInterstitial();
        Debug.Log("Show Ads");
    }
    /// <summary>
    /// For level n, shows objective child n-1, freezes time, activates Levels[n-1] and its
    /// cutscene, then schedules the end method after 10, 8, 5 or 8 seconds. Invoke counts scaled
    /// time, so the countdown only advances once _ObjectiveOK sets timeScale back to 1.
    /// </summary>
    public void levelsActive()
    {
        if (levelNo == 1)
        {
            Objective.SetActive(true);
            Objective.transform.GetChild(0).gameObject.SetActive(true);
            Time.timeScale = 0f;
            Levels[0].SetActive(true);
            CutSceneCam[0].SetActive(true);
            Invoke("L1_cutsceneEnd", 10);

        }
        if (levelNo == 2)
        {
            Objective.SetActive(true);
            Objective.transform.GetChild(1).gameObject.SetActive(true);
            Time.timeScale = 0f;
            Levels[1].SetActive(true);
            Levels[1].transform.GetChild(0).gameObject.SetActive(true);
            Invoke("L2_cutsceneEnd", 8);
        }
        if (levelNo == 3)
        {
            Objective.SetActive(true);
            Objective.transform.GetChild(2).gameObject.SetActive(true);
            Time.timeScale = 0f;
            Levels[2].SetActive(true);
            Levels[2].transform.GetChild(0).gameObject.SetActive(true);
            Invoke("L3_cutsceneEnd", 5);
        }
        if (levelNo == 4)
        {
            Objective.SetActive(true);
            Objective.transform.GetChild(3).gameObject.SetActive(true);
            Time.timeScale = 0f;
            Levels[3].SetActive(true);
            Levels[3].transform.GetChild(0).gameObject.SetActive(true);
            Invoke("L4_cutsceneEnd", 8);
        }
    }
    //Pause
    public void Pause()
    {
        Myads.instance.ShowInterstitial();
        if (Pause_Dialouge_Box != null)
        {
            Pause_Dialouge_Box.SetActive(true);

            // A zero-delay Invoke still runs on a later frame, so the freeze comes after the
            // dialog is shown.
            Invoke("PauseDelay", 0);
        }
    }
    void PauseDelay()
    {
        Time.timeScale = 0f;
    }
    //Restart
    public void Restart()
    {
        // timeScale persists across scene loads, so it is reset before reloading. Otherwise a
        // restart from a frozen dialog would start frozen.
        Time.timeScale = 1f;
        SceneManager.LoadScene("GamePlay");
    }
    //Resume
    public void Resume()
    {
        // Cancelling here stops a pending freeze from firing after the game has resumed.
        CancelInvoke("PauseDelay");
        Time.timeScale = 1f;
        Pause_Dialouge_Box.SetActive(false);
    }
    //MainMenu
    public void MainMenu()
    {
        Time.timeScale = 1f;
        SceneManager.LoadScene("MainMenu");
        // LoadScene completes on a later frame, so this ad call still runs in the current scene.
        Myads.instance.ShowInterstitial();
        Debug.Log("Show Ads");
    }
    //Next
    public void Next()
    {
        // playedLevel is read before the increment. For example, level 3 stores 4 and reloads
        // GamePlay, while level 4 stores 5 and goes to LevelSelection.
        int playedLevel = PlayerPrefs.GetInt("LevelNo");
        PlayerPrefs.SetInt("LevelNo", playedLevel + 1);
        if (playedLevel < 4)
        {
            SceneManager.LoadScene("GamePlay");
        }
        else
        {
            SceneManager.LoadScene("LevelSelection");
        }

    }
    public void onComplete()
    {
        // Only raises the unlock mark. For example, finishing level 2 with UnlockLevels at 2
        // stores 3, but with UnlockLevels at 4 the value stays 4. It uses the levelNo read in
        // Awake, not the value Next may have stored since.
        if (PlayerPrefs.GetInt("UnlockLevels") < (levelNo + 1))
        {
            PlayerPrefs.SetInt("UnlockLevels", levelNo + 1);
        }
        Time.timeScale = 0f;
        Level_Complete_Dialogbox.SetActive(true);
        Myads.instance.ShowRewardBasedVideo();
        Debug.Log("Show Ads");
    }
    /// <summary>
    /// Shows the same dialog as onComplete but leaves unlock progress untouched and shows no ad.
    /// </summary>
    public void levelcomoletedilaouge()
    {
        if (Level_Complete_Dialogbox != null)
        {
            Level_Complete_Dialogbox.SetActive(true);
            Time.timeScale = 0f;
        }
    }
    public void LevelFail()
    {
        if (Level_Fail != null)
        {
            Level_Fail.SetActive(true);
            Time.timeScale = 0f;
            Myads.instance.ShowRewardBasedVideo();
            Debug.Log("Show Ads");

        }
    }
    public void _ObjectiveOK()
    {
        // Restores normal time, which lets the cutscene timer scheduled in levelsActive begin
        // counting.
        Objective.SetActive(false);
        Time.timeScale = 1;
    }
}
