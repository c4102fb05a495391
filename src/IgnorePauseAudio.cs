using UnityEngine;

public class IgnorePauseAudio : MonoBehaviour {

    // Use this for initialization
    void Start()
    {
        // Keeps this source playing while AudioListener.pause is set.
        GetComponent<AudioSource>().ignoreListenerPause = true;
    }
}
