/*
 * Hooks the assigned button to quit the application, logging an error at start if no button is
 * set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitApplication : MonoBehaviour
{

    public Button exitButton;  

    void Start()
    {

        if (exitButton != null)
        {

            exitButton.onClick.AddListener(ExitGame);
        }
        else
        {
            Debug.LogError("Exit Button is not assigned.");
        }
    }

    public void ExitGame()
    {

        Debug.Log("Exiting Application...");
        // Ignored while playing in the Editor.
        Application.Quit();
    }
}
