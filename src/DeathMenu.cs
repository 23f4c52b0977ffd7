using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;

public class DeathMenu : MenuController
{
    private Button restartButton;
    private Button quitButton;
    private Button resumeButton;

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        // Hidden on start; something else must call onOffMenu(true) to show it.
        onOffMenu(false);
        OpenDeathMenu();
    }




    private void OpenDeathMenu()
    {
        // Names must match the elements in the UXML; Q returns null otherwise, and the
        // subscription then throws.
        restartButton = ui.Q<Button>("RestartButton");
        restartButton.clicked += OnRestartButtonClicked;
        quitButton = ui.Q<Button>("QuitButton");
        quitButton.clicked += OnQuitButtonClicked;
    }
}
