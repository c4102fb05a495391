using UnityEngine;
using UnityEngine.UI;

public class ResetTutorial : MonoBehaviour
{
    //resets tutePref so tutorial will happen
	void Start ()
    {
        // Runs on every load of this object's scene, so the tutorial is marked not done each time.
        PlayerPrefs.SetInt("TutDone", 0);
	}
}
