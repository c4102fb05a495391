/*
 * Sets BeenHere once the player enters this trigger while the level is Finished; earlier entries
 * are ignored.
 */
using UnityEngine;

public class BedEndScript : MonoBehaviour
{
    public bool BeenHere { get; private set; }

    void OnTriggerEnter(Collider other)
    {
        if (LevelScript.main.state == GameState.Finished)
        {
            if (other.tag == "Player")
            {
                BeenHere = true;
            }
        }
    }
}
