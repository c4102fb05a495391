/*
 * Pressing Cancel hides this credits panel and moves UI selection back to creditsbutton.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CreditsController : MonoBehaviour {

	public GameObject creditsbutton;

	void Update ()
	{

		if (Input.GetButtonDown ("Cancel")) {
			this.gameObject.SetActive (false);
			EventSystem.current.SetSelectedGameObject (creditsbutton);
		}
	}
}
