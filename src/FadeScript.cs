/*
 * Fades this Image's alpha in FixedUpdate. With FadeOut it rises from 0 over TimeToFade seconds;
 * otherwise it falls from 1 and the object deactivates once alpha drops below zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeScript : MonoBehaviour {

    public bool FadeOut;
    public float TimeToFade;
    Color Color;
    Image Panel;
	// Use this for initialization
	void Start ()
    {
        Panel = GetComponent<Image>();
        Color = Panel.color;
        if (FadeOut)
        {
            Color.a = 0;
            Panel.color = Color;
        } else
        {
            Color.a = 1;
            Panel.color = Color;

        }
	}
	
	// Update is called once per frame
	void FixedUpdate ()
    {
        if (FadeOut)
        {
            // In FixedUpdate deltaTime is the fixed step, so alpha changes by 1 every TimeToFade
            // seconds. A fade-out keeps running after the panel is opaque.
            Color.a += Time.deltaTime / TimeToFade;
            Panel.color = Color;
        } else
        {
            Color.a -= Time.deltaTime / TimeToFade;
            Panel.color = Color;

            if (Panel.color.a < 0f)
            {
                this.gameObject.SetActive(false);
            }
        }
	}
}
