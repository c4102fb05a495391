using UnityEngine;

public class BeamScript : MonoBehaviour {

	private GameObject pulses;

	void Start () {
		pulses = this.transform.GetChild (0).gameObject;
	}
	
	void Update () {
	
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
			pulses.SetActive (true);
		}
	}

	void OnTriggerExit (Collider other)
	{
		pulses.SetActive (false);
	}

}
