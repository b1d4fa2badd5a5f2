/*
 * Wires the search button in Start. Pressing it shows targetImage once the name field holds at
 * least two characters; shorter input does nothing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SearchManager : MonoBehaviour
{
    public TMP_InputField playerNameField;
    public Button searchButton;
    public GameObject targetImage;


    void Start()
    {
        if (searchButton != null)
        {
            searchButton.onClick.AddListener(Enter);
        }
    } 

    public void Enter ()
    {
        if (playerNameField.text.Length > 1)
        {
            targetImage.SetActive(true);
        }
    }
}
