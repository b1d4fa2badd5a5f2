/*
 * Offers two actions: loading the scene named by nextScene, and quitting the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class IntroController : MonoBehaviour
{
    public string nextScene;

    public void Enter ()
    {
        SceneManager.LoadScene(nextScene);
    }

    public void CloseGame ()
    {
        Application.Quit();
    }
}
