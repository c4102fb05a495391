using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Toggled by the "Menu" button; also drives the global time scale and audio pause, so any other
/// code pausing the game shares that state.
/// </summary>
public class PauseMenuScript : MonoBehaviour
{
    public AudioClip UnpauseSound, PauseSound;
    public GameObject PausePanel;
    AudioSource pauseAudio;

    private void Awake()
    {
        pauseAudio = GetComponent<AudioSource>();
    }

    //quits game back to main menu, setting time and audio back first since both outlive the scene
    public void OnQuitClicked()
    {
        Time.timeScale = 1;
        AudioListener.pause = false;
        SceneManager.LoadScene("Menu");
    }

    //pauses game by setting the timescale to 0, playing sound, activating pause panel and pausing everything affected by AudioListener
    public void Pause()
    {
        Time.timeScale = 0;
        pauseAudio.clip = PauseSound;
        pauseAudio.Play();
        PausePanel.SetActive(true);
        // Pauses every AudioSource not set to ignore listener pause, which the pause sound itself
        // must be set to ignore for it to be heard.
        AudioListener.pause = true;
    }

    //resuming has opposite behaviour of the pausing
    public void Resume()
    {
        pauseAudio.clip = UnpauseSound;
        pauseAudio.Play();
        // Restores time to exactly 1, overwriting any other time scale that was set before
        // pausing.
        Time.timeScale = 1;
        PausePanel.SetActive(false);
        AudioListener.pause = false;
    }

    private void Update()
    {
        //if the menu button is pressed, and the game is paused, resume. if not, pause.
        if (Input.GetButtonDown("Menu"))
        {
            // The panel's active state is the only record of whether the game is paused.
            if (PausePanel.activeSelf) { Resume(); }
            else { Pause(); }
        }
    }
}
