/*
 * Reports through colliding whether an object tagged Player is inside this trigger: set while it
 * stays, cleared when it exits.
 */
using UnityEngine;

public class DoorTute : MonoBehaviour {

    public bool colliding { get; private set; }

    void OnTriggerStay (Collider other)
    {
        if (other.tag == "Player")
        {
            colliding = true;
        }
    }

    void OnTriggerExit (Collider other)
    {
        if (other.tag == "Player")
        {
            colliding = false;
        }
    }
}
