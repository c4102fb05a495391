/*
 * Debug overlay that shows frame rate, quality level and vSync count, with hotkeys: 1 cycles
 * quality, 2 toggles vSync, and Space advances the wave.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.PostProcessing;

[RequireComponent (typeof(Text))]
public class FPSText : MonoBehaviour {

    Text text;
    bool DisableVsync;
    void Start()
    {
        text = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        // FPS is 1 / deltaTime of this frame alone; for example, a 0.02 s frame shows 50.
        text.text = "FPS: "+(1 / Time.deltaTime).ToString ("F0") + "\nQ:"+QualitySettings.GetQualityLevel () +" V: "+ QualitySettings.vSyncCount;
		if (Input.GetKeyDown (KeyCode.Alpha1)) {
			// Mathf.Repeat wraps the levels 0, 1, 2 back to 0. Post-processing is off only at
			// level 0, and vSync is set to 0 again when DisableVsync is on, because each quality
			// level carries its own vSync setting.
			QualitySettings.SetQualityLevel( (int)Mathf.Repeat(QualitySettings.GetQualityLevel() + 1, 3));
			if (QualitySettings.GetQualityLevel () == 0) {
				Camera.main.GetComponent<PostProcessingBehaviour> ().enabled = false;
			} else {
				Camera.main.GetComponent<PostProcessingBehaviour> ().enabled = true;
			}
			if (DisableVsync) {
				QualitySettings.vSyncCount = 0;
			}
		}
		if (Input.GetKeyDown (KeyCode.Alpha2)) {
			DisableVsync = !DisableVsync;
			if (DisableVsync) {
				QualitySettings.vSyncCount = 0;
			} else {
				QualitySettings.vSyncCount = 1;
			}
		}
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Space raises the wave by one, up to at most wave 4.
            if(LevelScript.main.WaveNo < 4)
            LevelScript.main.SetWave(LevelScript.main.WaveNo + 1);
        }
    }
}
