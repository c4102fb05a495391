/*
 * Flips the poster 180 degrees about Y while the lightning light's flicker script reports
 * flickering, and returns it to zero rotation otherwise.
 */
using UnityEngine;

public class PosterScript : MonoBehaviour {
    
    [Header("Object References")]
    public Light LightningLight;

    LightFlickerRenvevik LFMScript;

	// Use this for initialization
	void Start ()
    {
        LFMScript = LightningLight.GetComponent<LightFlickerRenvevik>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (LFMScript.GetCurrentlyFlickering()) { gameObject.transform.rotation = Quaternion.Euler(0, 180, 0); }
        else { gameObject.transform.rotation = Quaternion.Euler(0, 0, 0); }
    }
}
