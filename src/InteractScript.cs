/*
 * While the level is WaitingForNextLevel, any object entering the trigger shows InteractionText
 * and plays SoundToPlay at the camera. Leaving hides the text in every state.
 */
using UnityEngine;

[RequireComponent (typeof(Collider))]
public class InteractScript : MonoBehaviour
{
	public GameObject InteractionText;
	public AudioClip SoundToPlay;

	void OnTriggerEnter (Collider other)
	{
		if (LevelScript.main.state == GameState.WaitingForNextLevel) {
			if (InteractionText != null) {
				InteractionText.SetActive (true);
			} 

			if (SoundToPlay != null) {
				AudioSource.PlayClipAtPoint (SoundToPlay, Camera.main.transform.position);
			}
		}
	}

	void OnTriggerExit (Collider other)
	{
		if (InteractionText != null) {
			InteractionText.SetActive (false);
		}
	}
}
