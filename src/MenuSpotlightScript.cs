/*
 * Each frame, aims this object at the point under the mouse cursor 25 units in front of the main
 * camera.
 */
using UnityEngine;

public class MenuSpotlightScript : MonoBehaviour {

    // Update is called once per frame
    void Update()
    {
        Vector3 Target = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 25));
        transform.rotation = Quaternion.LookRotation(Target - transform.position);
    }
}
