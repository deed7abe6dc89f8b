/*
 * Runs the level-selection screen: on start it applies the saved sound flag and hides the lock
 * overlay (first child) of each unlocked level button, with the unlocked count capped at four.
 * Picking an unlocked level saves its number under "LevelNo", shows the loading panel and loads
 * the gameplay scene three seconds later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelSelection : MonoBehaviour
{

    public GameObject[] Level;

    int lastno;
    
    public GameObject Loading;

    int sound;

    public GameObject audiosource;


    // Start is called before the first frame update
    void Start()
    {
        Myads.instance.ShowInterstitial();
        Time.timeScale = 1;

        sound = PlayerPrefs.GetInt("Sound");

        if (sound==0)
        {
            audiosource.GetComponent<AudioSource>().enabled = false;
        }
        if (sound == 1)
        {
            audiosource.GetComponent<AudioSource>().enabled = true;
        }

        lastno = 0;

        int allunlocks = PlayerPrefs.GetInt("UnlockLevels");

        // A stored count of zero, which is also what an unset key reads as, is raised to one, so
        // the first level is always open.
        if (allunlocks == 0)
        {
            allunlocks = 1;
            PlayerPrefs.SetInt("UnlockLevels", 1);
        }
        if (allunlocks >= 4)
        {
            allunlocks = 4;
            PlayerPrefs.SetInt("UnlockLevels",4);
        }
        // Example: a stored value of 3 hides the overlays on Level[0] to Level[2].
        for (int i = 0; i < allunlocks; i++)
        {
            Level[i].transform.GetChild(0).gameObject.SetActive(false);
        }
    }
    // Update is called once per frame
    void Update()
    {
        
    }

    public void onBack()
    {
        Loading.SetActive(true);
        SceneManager.LoadScene("MainMenu");
    }
   
    public void OnLevelSelect(int no)
    {
        // A level counts as unlocked when its overlay child is inactive; no is one-based, so
        // button 1 checks Level[0].
        if (!(Level[no-1].transform.GetChild(0).gameObject.activeInHierarchy))
        {
            lastno = no;
            Loading.SetActive(true);
            PlayerPrefs.SetInt("LevelNo", lastno);


            Invoke("Delay", 3f);

           
        }
    }
    void Delay()
    {
        SceneManager.LoadScene("GamePlay");
    }
}
