using UnityEngine;

public class BeamScript : MonoBehaviour {

	private GameObject pulses;
	private Collider cloud;

	void Start () {
		pulses = this.transform.GetChild (0).gameObject;
	}
	
	void Update () {
		// A cloud destroyed inside the beam raises no OnTriggerExit, so its pulses go off here.
		if (cloud == null) { pulses.SetActive (false); }
	}

	void OnDisable()
	{
		pulses.SetActive (false);
	}

	/// <summary>
	/// Pulses show only while a cloud is inside the beam trigger.
	/// </summary>
	void OnTriggerStay (Collider other)
	{
		if (other.tag == "Cloud") {
			cloud = other;
			pulses.SetActive (true);
		}
	}

	void OnTriggerExit (Collider other)
	{
		pulses.SetActive (false);
	}

}
