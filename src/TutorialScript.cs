/*
 * Steps through TutTexts one stage at a time. Each stage's progress fills at TuteSpeed/10 per
 * second while its condition holds; TuteSpeed 5 takes about two seconds. The conditions are, in
 * order: moving, looking, lighting the torch, keeping it off for over a second, and reaching the
 * door. TuteCompleted advances the stage past 0.99 progress. After the last stage, TutesDone
 * records TutDone and starts LevelScript's countdown to the first level.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TutorialScript : MonoBehaviour {

    public float TuteSpeed;
    public GameObject[] TutTexts;
    public Slider TuteProg;
    public Light Torch;

    public DoorTute DoorTrigger;

    int current = 0;
    float tutecompletion = 0;
    float untouched = 0;

    AudioSource sound;
    public AudioClip AllTutesDoneClip;

    void Start()
    {
        TutTexts[current].SetActive(true);
        sound = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update() {
        TuteProg.value = tutecompletion;
        if (current == 0)
        {
            //progress while w a s or d is pressed
            if (Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0) { tutecompletion += Time.deltaTime * (TuteSpeed / 10); TuteCompleted(); }
        }
        if (current == 1)
        {
            if (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0 || Input.GetAxis("LookX") != 0 || Input.GetAxis("LookY") != 0) { tutecompletion += Time.deltaTime * (TuteSpeed / 10); TuteCompleted(); }
        }
        if (current == 2)
         {
            // Stick input fills this stage at once. PlayerScript lights the torch while the stick
            // is held, so the torch check then completes it.
            if (Input.GetAxis("LookX") != 0 || Input.GetAxis("LookY") != 0) { tutecompletion = 1; } //dont bother with 4th part if they use a controller
            if (Torch.enabled) { tutecompletion += Time.deltaTime * (TuteSpeed / 10); TuteCompleted(); }
        }
        if (current == 3)
        {
            //make sure torch is off for a bit
            if (!Torch.enabled) { untouched += Time.deltaTime; }
            else { untouched = 0; }
            if (untouched > 1) { tutecompletion += Time.deltaTime * (TuteSpeed / 10); TuteCompleted(); }
        }
        if (current == 4)
        {
            // The door trigger is only switched on in the final stage.
            DoorTrigger.enabled = true;
            if (DoorTrigger.colliding) { tutecompletion = 1; TuteCompleted(); }
        }
    }

    void TuteCompleted()
    {
        if (tutecompletion > 0.99f)
        {
            if (current < TutTexts.Length - 1)
            {
                TutTexts[current].SetActive(false);
                current += 1;
                TutTexts[current].SetActive(true);
                tutecompletion = 0;
            }
            else
            {
                TutesDone();
                print("tutes done");
            }

            if (!sound.isPlaying)
            {
                // current is 4 just after entering or finishing the final stage, so the completion
                // clip replaces the step sound from then on. The sound is never restarted
                // mid-play.
                if (current == 4) { sound.clip = AllTutesDoneClip; }
                sound.Play();
            }
        }
    }

    void TutesDone()
    {
        // Destroy takes effect at the end of the frame, so the rest of this call and TuteCompleted
        // still run. The saved flag makes LevelScript skip the tutorial on later loads.
        Destroy(gameObject);
        PlayerPrefs.SetInt("TutDone", 1);
        LevelScript.main.InBetweenLevels(LevelScript.main.TimeBeforeFirstLevel);
    }
}
