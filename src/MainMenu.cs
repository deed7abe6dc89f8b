/*
 * Runs the main menu: on start it restores the saved sound flag and quality level into both the
 * engine settings and the indicator objects, and shows the privacy dialogue until the player
 * agrees. Agreeing stores the privacy flag, turns sound on and requests an interstitial, while
 * declining quits. The sound and quality handlers each write the PlayerPrefs key that Start reads,
 * so the chosen state carries across scene loads and restarts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class MainMenu : MonoBehaviour
{
    public GameObject SettingDialouge;

    public int quality;
    public GameObject highquality, Mediumquality, lowquality;
    public GameObject on, off;
    public GameObject audiosource;
    int sound;

    public GameObject PrivacyDialogue;

    // Start is called before the first frame update
    void Start()
    {
        Time.timeScale = 1;
        sound=PlayerPrefs.GetInt("Sound");
       
        // An unset key reads as 0, so sound starts disabled until the player agrees or turns it
        // on; values other than 0 or 1 match neither branch and leave the scene's setup as it is.
        if(sound==0)
        {
            audiosource.GetComponent<AudioSource>().enabled = false;
            on.SetActive(false);
            off.SetActive(true);
        }
        if (sound == 1)
        {
            audiosource.GetComponent<AudioSource>().enabled = true;
            off.SetActive(false);
            on.SetActive(true);
        }



        // An unset key reads as 0, the lowest level; the same index goes to QualitySettings and
        // picks the indicator shown.
        quality = PlayerPrefs.GetInt("qualitylvl");
        QualitySettings.SetQualityLevel(quality);
        setqualityvalues();


        //Checking PrivacyPoilcy

        int check = PlayerPrefs.GetInt("PrivacyCheck");
        // Zero, the value before agreement, keeps the dialogue up and leaves the interstitial to
        // AgreeButton.
        if (check==0)
        {
            PrivacyDialogue.SetActive(true);
        }
        if (check==1)
        {
            PrivacyDialogue.SetActive(false);
            Myads.instance.ShowInterstitial();
            Debug.Log("Show Ads");
        }
    }

    public void AgreeButton()
    {
        PlayerPrefs.SetInt("Sound", 1);
        audiosource.GetComponent<AudioSource>().enabled = true;
        off.SetActive(false);
        on.SetActive(true);
        PlayerPrefs.SetInt("PrivacyCheck",1);
        PrivacyDialogue.SetActive(false);
        Myads.instance.ShowInterstitial();
        Debug.Log("Show Ads");
    }
    public void Decline()
    {
        Application.Quit();
    }

    /// <summary>
    /// Only 5, 3 and 0, the values the quality buttons store, light an indicator; any other index
    /// leaves all three unchanged.
    /// </summary>
    public void setqualityvalues()
    {
        if (quality== 5)
        {
            Mediumquality.SetActive(false);
            lowquality.SetActive(false);
            highquality.SetActive(true);
        }
        if (quality == 3)
        {
            highquality.SetActive(false);
            lowquality.SetActive(false);
            Mediumquality.SetActive(true);
        }
        if (quality == 0)
        {
            highquality.SetActive(false);
            Mediumquality.SetActive(false);
            lowquality.SetActive(true);
        }

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// LoadScene switches scenes at the end of the frame, so the interstitial request below still
    /// runs.
    /// </summary>
    public void onPlay()
    {
        SceneManager.LoadScene("LevelSelection");
        Myads.instance.ShowInterstitial();
        Debug.Log("Show Ads");
    }
    public void onRateus()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Garnotra");
    }
    public void onMoreApp()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Garnotra");
    }
    public void Exit()
    {
        Application.Quit();
    }

    public void onOption()
    {
        SettingDialouge.SetActive(true);
    }


    public void OnHighQuality()
    {
        QualitySettings.SetQualityLevel(5);
        PlayerPrefs.SetInt("qualitylvl", 5);
        Mediumquality.SetActive(false);
        lowquality.SetActive(false);
        highquality.SetActive(true);
    }
    public void OnMediumQuality()
    {
        QualitySettings.SetQualityLevel(3);
        PlayerPrefs.SetInt("qualitylvl", 3);
        highquality.SetActive(false);
        lowquality.SetActive(false);
        Mediumquality.SetActive(true);
    }
    public void OnLowQuality()
    {
        QualitySettings.SetQualityLevel(0);
        PlayerPrefs.SetInt("qualitylvl", 0);
        highquality.SetActive(false);
        Mediumquality.SetActive(false);
        lowquality.SetActive(true);
    }

    public void SoundOn()
    {
        PlayerPrefs.SetInt("Sound", 1);
        audiosource.GetComponent<AudioSource>().enabled = true;
        off.SetActive(false);
        on.SetActive(true);
    }
    public void Soundoff()
    {
        PlayerPrefs.SetInt("Sound", 0);
        audiosource.GetComponent<AudioSource>().enabled = false;
        on.SetActive(false);
        off.SetActive(true);
    }

    public void OptionDialougeHide()
    {
        SettingDialouge.SetActive(false);
    }
}
