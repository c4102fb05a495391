/*
 * Flickers a light in bursts: after a random pause it toggles the light between its starting and
 * dimmed intensity a set number of times, one toggle per short delay. Update's timers drive
 * Flicker, and other code can poll the dimmed state and a latched end-of-burst flag, which that
 * code clears through SetLightFlickerEndEvent.
 */
using UnityEngine;

public class LightFlickerRenvevik : MonoBehaviour {

    [Header("Object References")]
    public Light OurLight;

    [Header("Values")]
    public bool bFlickerActive = true;
    public float SingleFlickerTimeDelay = 0.05f;
    public int FlickerBarrageCount = 5;
    public float DimmedIntensityA = 0.1f;
    public float MainDelayMin = 2.0f;
    public float MainDelayMax = 8.0f;

    /// <summary>
    /// Captured in Start; Flicker compares against it to decide which way to toggle.
    /// </summary>
    private float InitialLightIntensity = 1.0f;
    /// <summary>
    /// Starts at 1 so the first burst begins about one second in; later reset to a random value
    /// between MainDelayMin and MainDelayMax.
    /// </summary>
    private float CurrentMainDelayTime = 1.0f;

    private float SingleFlickerTimeWaited = 0.0f;
    private float MainDelayTimeWaited = 0.0f;

    private int FlickerBarrageCurrentCount = 0;

    private bool bCurrentlyFlickering = false;

    private bool bLightFlickerEndEvent = false;

	// Use this for initialization
	void Start () {

        InitialLightIntensity = OurLight.intensity; //Set default intensity at the beginning.
		
	}
	
	// Update is called once per frame
	void Update () {

        if (bFlickerActive)
        {

            MainDelayTimeWaited += Time.deltaTime;

            if (MainDelayTimeWaited >= CurrentMainDelayTime)
            {
                // With the default count of 5 a burst ends dimmed, so the next burst's first
                // toggle restores full intensity.
                if (FlickerBarrageCurrentCount < FlickerBarrageCount)
                {
                    SingleFlickerTimeWaited += Time.deltaTime;   //See how long its been since this single flicker

                    if (SingleFlickerTimeWaited >= SingleFlickerTimeDelay)
                    {

                        Flicker();  //Flicker!
                        SingleFlickerTimeWaited = 0.0f;

                        FlickerBarrageCurrentCount++;

                    }
                }
                else
                {
                    FlickerBarrageCurrentCount = 0;
                    MainDelayTimeWaited = 0.0f;
                    CurrentMainDelayTime = Random.Range(MainDelayMin, MainDelayMax);
                    bLightFlickerEndEvent = true;

                }
            }

        }
        

	
	}

    void Flicker()
    {

        bCurrentlyFlickering = false; //reintialize

        // Exact float match; any intensity other than the starting one is set back to it.
        if (OurLight.intensity == InitialLightIntensity) //dim light if full intensity
        {
            OurLight.intensity = DimmedIntensityA;
            bCurrentlyFlickering = true;

        }
        else //reset to default intensity
        {
            OurLight.intensity = InitialLightIntensity;

        }


    }

    public bool GetCurrentlyFlickering()
    {
        return bCurrentlyFlickering;
    }

    public bool GetLightFlickerEndEvent()
    {
        return bLightFlickerEndEvent;
    }

    public void SetLightFlickerEndEvent(bool bValue)
    {
        bLightFlickerEndEvent = bValue;

    }


    
}
