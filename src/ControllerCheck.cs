/*
 * Switches UI selection between controller and mouse. Axis input with nothing selected selects
 * DefSelected, and mouse movement clears the selection unless that default was just chosen this
 * frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ControllerCheck : MonoBehaviour {

	public GameObject DefSelected;
	Vector3 lastmousepos;

	void Start ()
	{
		EventSystem.current.SetSelectedGameObject (DefSelected);
	}

	void Update ()
	{
		bool selectedDefault = false;
		if (Input.GetAxis ("Vertical") != 0f || Input.GetAxis ("Horizontal") != 0f) {
			if (EventSystem.current.currentSelectedGameObject == null) {
				EventSystem.current.SetSelectedGameObject (DefSelected);
				selectedDefault = true;
			}
		}
		if (!selectedDefault && Input.mousePosition != lastmousepos) {
			EventSystem.current.SetSelectedGameObject (null);
		}
		lastmousepos = Input.mousePosition;
	}
}
