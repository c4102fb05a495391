/*
 * Handles menu and game-over buttons: scene changes, fades and sounds. ClickPlay starts loading
 * the Main scene in the background with activation held back, and after the fade time
 * LoadMainScene lets it switch. TryAgain reloads Main and, 0.1 seconds later, FixWave hands the
 * saved wave number to LevelScript.main.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;


public class MenuScript : MonoBehaviour {

    public AudioSource IntroMusic;
    public GameObject FadeScreen;
    public GameObject PlayButton;
    public FlickerLight MenuLight;
    public AudioSource PositiveSound;
    public AudioSource NegativeSound;

    private AsyncOperation async = null;

    private int GameOverWaveNo;

    public void ChangeSceneButton(string Level)
    {
        Time.timeScale = 1;
        SceneManager.LoadScene(Level);

    }

    public void GoToCredits()
    {
        MenuLight.StopFlicker();
        FadeScreen.GetComponent<FadeScript>().TimeToFade = 1.0f;
        FadeScreen.SetActive(true);
        Invoke("LoadCredits", 1.0f);
    }

    void LoadCredits()
    {
        SceneManager.LoadScene("Credits");
    }

    public void ClickPlay()
    {
        PlayerPrefs.SetInt("Retry", 0);
        MenuLight.StopFlicker();
        MenuLight.enabled = false;
        IntroMusic.PlayDelayed(0.3f);
        // Keeps the music object until one second after the clip would have ended.
        Destroy(IntroMusic.gameObject, IntroMusic.clip.length + 1);
        FadeScreen.SetActive(true);
        // PreLoad runs up to its first yield here, so async is set before the Invoke below can use
        // it.
        StartCoroutine(PreLoad());
        Invoke("LoadMainScene", FadeScreen.GetComponent<FadeScript>().TimeToFade);
        Destroy(PlayButton);
    }

    void LoadMainScene()
    {
        async.allowSceneActivation = true;
    }

    public void QuitButton()
    {
        Application.Quit();
    }

    IEnumerator PreLoad()
    {
        async = SceneManager.LoadSceneAsync("Main");
        async.allowSceneActivation = false;


        // With activation held back, progress stops at 0.9, so this loop ends once loading is done
        // apart from activation.
        while (async.progress <= 0.89f)
        {
            print ("Loading:" + (async.progress * 100).ToString() + "%");
            yield return null;
        }

        print ("Loading Done");
    }

    public void TryAgain()
    {
        PlayerPrefs.SetInt("Retry", 1);
        PositiveSound.Play();
        Destroy(PositiveSound.gameObject, 1.0f);
        SceneManager.LoadScene("Main");
        // Read right after the load request, while the old level's LevelScript is still current,
        // and kept for FixWave.
        GameOverWaveNo = LevelScript.main.WaveNo;
        gameObject.SetActive(false);
        Time.timeScale = 1;
        Invoke("FixWave", 0.1f);
        Destroy(transform.parent.gameObject, 2);
    }

    void FixWave()
    {
        LevelScript.main.SetWave(GameOverWaveNo);
    }

    public void GoToMenu()
    {
        AudioListener.pause = false;
        NegativeSound.Play();
        Destroy(NegativeSound.gameObject, 1.0f);
        SceneManager.LoadScene("Menu");
        Time.timeScale = 1;
        gameObject.SetActive(false);
        Destroy(transform.parent.gameObject, 2);

    }
}
