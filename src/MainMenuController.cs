/*
 * Finds the UI Toolkit button named PlayButton in this object's document root and loads the scene
 * SampleScene when it is clicked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;

public class MainMenuController : MonoBehaviour
{
    public VisualElement ui;
    public Button playButton;
    private void Awake()
    {
        ui = GetComponent<UIDocument>().rootVisualElement;
    }
    private void OnEnable()
    {
        // Awake has already set ui by now, because Unity runs Awake before OnEnable.
        playButton = ui.Q<Button>("PlayButton");

        playButton.clicked += OnPlayButtonClicked;

    }
    private void OnPlayButtonClicked()
    {
        SceneManager.LoadScene("SampleScene");
    }
}
