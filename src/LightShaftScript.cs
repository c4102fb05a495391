using UnityEngine;

public class LightShaftScript : MonoBehaviour {

    public Transform Sun;

    // Use this for initialization
    void Start()
    {

        // Start uses the sun's pitch directly, while Update uses 90 minus it, so the first frame
        // can differ.
        transform.rotation = Quaternion.Euler(Sun.rotation.eulerAngles.x, 0, -180);

    }

    // Update is called once per frame
    void Update()
    {

        // A sun pitch of 30 degrees gives a shaft pitch of 60.
        transform.rotation = Quaternion.Euler(90.0f-Sun.rotation.eulerAngles.x, 0, -180);


    }
}
