/*
 * After a two-second pause, the first launch shows an intro video with sound and then marks it
 * seen, while later launches go straight to the main menu.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class video : MonoBehaviour
{
    public RawImage rawimage;
    public VideoPlayer videoplayer;
    public AudioSource audioSource;
    // Start is called before the first frame update
    private void Start()
    {
        StartCoroutine(splash());
        rawimage.gameObject.SetActive(false);
    }
    private IEnumerator splash()
    {
        yield return new WaitForSeconds(2f);
        // GetInt returns 0 for a missing key, so a fresh install counts as a first launch.
        if (PlayerPrefs.GetInt("first") == 0)
        {
            StartCoroutine(playVideo());
        }
        else
        {
            Application.LoadLevel("mainmenu");
        }

    }
    private IEnumerator playVideo()
    {
        videoplayer.Prepare();
        yield return new WaitForSeconds(1f);
        // Readiness is polled once per second, so playback can start up to a second after
        // preparation finishes.
        while (!videoplayer.isPrepared)
        {
            yield return new WaitForSeconds(1f);
        }

        rawimage.texture = videoplayer.texture;
        videoplayer.Play();
        audioSource.Play();
        rawimage.gameObject.SetActive(true);
        // This wait is a fixed time that does not depend on the video's length.
        yield return new WaitForSeconds(122f);
        PlayerPrefs.SetInt("first", 1);
        Application.LoadLevel("mainmenu");
    }
}
