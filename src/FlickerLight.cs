/*
 * Makes a light flicker in one of two modes. By default a coroutine toggles it on and off with
 * click sounds at random intervals; with RealisticFlicker set, Update changes its intensity at
 * random instead. StopFlicker ends the coroutine and leaves the light on at intensity 2.
 */
using UnityEngine;
using System.Collections;

public class FlickerLight : MonoBehaviour 
{
	Light thislight;
	public float timer;
	float origtimer;
	private AudioSource Zap;

	public AudioClip ClickOn;
	public AudioClip ClickOff;

	public bool RealisticFlicker;
	int count = 0;
    // Use this for initialization
    void Start ()
	{
		origtimer = timer;
		thislight = GetComponent<Light> ();
		Zap = GetComponent<AudioSource> ();

		if (!RealisticFlicker) {
			StartCoroutine (FlickeringLight ());
		}
	}

	void Update ()
	{
		count++;
		// The frame threshold scales with deltaTime; for example, timer 0.5 at 60 fps gives 600 *
		// 0.0167, about 10 frames between intensity changes.
		if (RealisticFlicker && (count > ((origtimer * 1200) * Time.deltaTime))) {
			thislight.intensity = UnityEngine.Random.Range (0f, 3f);
			count = 0;
		}
	}

	IEnumerator FlickeringLight ()
	{
		
		Zap.clip = ClickOn;
		Zap.Play ();
		thislight.enabled = true;
		timer = UnityEngine.Random.Range (0.1f, origtimer);
		yield return new WaitForSeconds (timer);
		thislight.enabled = false;
		Zap.clip = ClickOff;
		Zap.Play ();
		timer = UnityEngine.Random.Range (0.1f, origtimer);
		yield return new WaitForSeconds (timer);
		// Starts itself again as a new coroutine for the next on/off cycle; each wait is random
		// between 0.1 and the original timer.
		StartCoroutine (FlickeringLight ());
	}

	public void StopFlicker ()
	{
		StopAllCoroutines ();
		Zap.Stop ();
		thislight.enabled = true;
		thislight.intensity = 2;
	}

}
