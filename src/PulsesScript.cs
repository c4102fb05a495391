using UnityEngine;

public class PulsesScript : MonoBehaviour
{
    Renderer theRenderer;
    Material theMat;

    Color initColour, pulseColour;
    // Use this for initialization
    void Start()
    {
        theRenderer = GetComponent<Renderer>();
        // Reading materials gives this renderer its own material instance, so the tint change does
        // not spread to other objects sharing the material.
        theMat = theRenderer.materials[0];

        initColour = theMat.GetColor("_Tint");
        pulseColour = new Color(initColour.r, initColour.g, initColour.b, initColour.a * 0.5f); //same as init colour just half alpha
    }

    // Update is called once per frame
    void Update ()
    {
        if (theRenderer.enabled)
        {
            //pulse effect between init and pulse colour
            float t = 10;
            // Maps the sine from -1..1 into 0..1; with t at 10 one full pulse takes about 0.63
            // seconds.
            float lerp = 0.5f + Mathf.Sin(Time.time * t) * 0.5f;
            Color col = Color.Lerp(initColour, pulseColour, lerp); //lerp between
            theMat.SetColor("_Tint", col);
        }
    }
}
