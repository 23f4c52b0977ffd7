/*
 * Pause menu that opens and closes through Escape in Update, through OnPauseMenu, or through its
 * Resume, Restart and Quit buttons. Opening stores the current time scale and sets it to 0.
 * Closing restores the larger of the stored and current values. isDisplay decides which branch the
 * next toggle takes. Awake fetches the UI root so that Start can hide it and OnEnable can look up
 * the buttons by name.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;

public class PauseMenuController : MonoBehaviour
{
    private VisualElement ui;
    private Button restartButton;
    private Button quitButton;
    private Button resumeButton;

    public bool isDisplay;

    // The time scale found when the menu opens (0 while the level-up panel is shown). Closing
    // takes the higher of it and the current one, so a level-up picked meanwhile stays resumed.
    private float timeScaleBeforePause = 1f;

    private PlayerInput playerInput;

    private void Awake()
    {
        playerInput = GetComponent<PlayerInput>();

        ui = GetComponent<UIDocument>().rootVisualElement;
    }
    
    void Start()
    {
        ui.style.display = DisplayStyle.None;
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)&&(!isDisplay))
        {
            // The scale is saved before it is zeroed, so a pause opened at scale 1 resumes to 1.
            timeScaleBeforePause = Time.timeScale;
            Time.timeScale = 0f;
            isDisplay = true;
            ui.style.display = DisplayStyle.Flex;
        }
        else if (Input.GetKeyDown(KeyCode.Escape) && isDisplay)
        {
            Time.timeScale = Mathf.Max(Time.timeScale, timeScaleBeforePause);
            isDisplay = false;
            ui.style.display = DisplayStyle.None;
        }

    }

    /// <summary>
    /// Same toggle as the Escape branch in Update, but without the key check.
    /// </summary>
    public void OnPauseMenu()
    {
        if (!isDisplay)
        {
            timeScaleBeforePause = Time.timeScale;
            Time.timeScale = 0f;
            isDisplay = true;
            ui.style.display = DisplayStyle.Flex;
        }
        else
        {
            Time.timeScale = Mathf.Max(Time.timeScale, timeScaleBeforePause);
            isDisplay = false;
            ui.style.display = DisplayStyle.None;
        }
    }

    /// <summary>
    /// Buttons are found by their element names in the UXML, so renaming RestartButton,
    /// ResumeButton or QuitButton there breaks these lookups.
    /// </summary>
    private void OnEnable()
    {
        restartButton = ui.Q<Button>("RestartButton");
        restartButton.clicked += OnRestartButtonClicked;
        resumeButton = ui.Q<Button>("ResumeButton");
        resumeButton.clicked += OnResumeButtonClicked;
        quitButton = ui.Q<Button>("QuitButton");
        quitButton.clicked += OnQuitButtonClicked;
    }
    private void OnRestartButtonClicked()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Resets isDisplay like the other closing paths, so the next Escape opens the menu again.
    /// </summary>
    private void OnResumeButtonClicked()
    {
        Time.timeScale = Mathf.Max(Time.timeScale, timeScaleBeforePause);
        ui.style.display = DisplayStyle.None;
        isDisplay = false;
    }

    private void OnQuitButtonClicked()
    {
        Application.Quit();
    }
    

}
