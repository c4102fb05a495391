/*
 * Colours the fill image, the first child, from the Slider's value through the HealthColours
 * gradient, or with RegenColour while Regenning is set. ExecuteInEditMode makes this run in the
 * editor as well.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class HealthBarColour : MonoBehaviour {

    public Gradient HealthColours;
    public Color RegenColour;
    public PlayerScript player;

    public bool Regenning;
    Image healthfill;
    Image healthbg;

    void Awake()
    {
        healthfill = gameObject.transform.GetChild(0).GetComponent<Image>();
        healthbg = GetComponent<Image>();
    }

    void Update ()
    {
        if (Regenning)
        {
            healthfill.color = RegenColour;
        } else
        {
            healthfill.color = HealthColours.Evaluate(GetComponent<Slider>().value);
        }
	}
}
