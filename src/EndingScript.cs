/*
 * Invoking CreditsEnded loads the scene named Menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndingScript : MonoBehaviour
{
    void CreditsEnded()
    {
        SceneManager.LoadScene("Menu");
    }
}
