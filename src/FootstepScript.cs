using UnityEngine;

public class FootstepScript : MonoBehaviour
{

	[Header("Object References")]
	public AudioSource FootstepAudioSource;

	//Assign a different audio clip to each of these
	public AudioClip FootstepClip1;
	public AudioClip FootstepClip2;
	public AudioClip FootstepClip3;
	public AudioClip FootstepClip4;
	public AudioClip FootstepClip5;

	public void PlayFootStepSound()
	{

		//Pick a random audio clip
		int rand = UnityEngine.Random.Range (1, 6);
		// Integer Random.Range excludes 6, so rand is 1 to 5 and exactly one clip is assigned
		// before playing.
		if (rand == 1) {
			FootstepAudioSource.clip = FootstepClip1;
		}
		if (rand == 2) {
			FootstepAudioSource.clip = FootstepClip2;
		}
		if (rand == 3) {
			FootstepAudioSource.clip = FootstepClip3;
		}
		if (rand == 4) {
			FootstepAudioSource.clip = FootstepClip4;
		}
		if (rand == 5) {
			FootstepAudioSource.clip = FootstepClip5;
		}

		//Play the sound
		FootstepAudioSource.Play ();

	}
}
