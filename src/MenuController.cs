/*
 * Base MonoBehaviour for UI Toolkit menus. Awake caches the PlayerInput and the UIDocument root,
 * and the other methods show or hide that root, pause through the time scale, reload the active
 * scene or quit. Subclasses call these members only after Awake has run.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;
using UnityEngine.SceneManagement;
using UnityEngine.Localization.Components;


public class MenuController:MonoBehaviour
{
    public PlayerInput playerInput;
    protected UIDocument uiDocument { get; private set; }
    protected VisualElement ui { get; private set; }
    
    protected bool isDisplay { get; set; }


    public void Awake()
    {
        playerInput = GetComponent<PlayerInput>();
        // ui stays null until Awake runs, so calling either onOffMenu earlier would fail.
        ui = GetComponent<UIDocument>().rootVisualElement;
        uiDocument = GetComponent<UIDocument>();
    }


    #region Button
    /// <summary>
    /// Meant to be polled each frame. Escape toggles the menu and either freezes the game (time
    /// scale 0) or resumes it (time scale 1), and isDisplay records which state is current.
    /// </summary>
    public void onOffMenu()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !isDisplay)
        {
            Time.timeScale = 0f;
            isDisplay = true;
            ui.style.display = DisplayStyle.Flex;
        }
        else if (Input.GetKeyDown(KeyCode.Escape) && isDisplay)
        {
            Time.timeScale = 1f;
            isDisplay = false;
            ui.style.display = DisplayStyle.None;
        }

    }
    public void OnRestartButtonClicked()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void OnQuitButtonClicked()
    {
        Application.Quit();
    }

    #endregion
    /// <summary>
    /// Shows or hides the menu without touching the time scale or isDisplay, so it can disagree
    /// with the toggle above.
    /// </summary>
    public void onOffMenu(bool show)
    {
        if (show)
        {
            ui.style.display = DisplayStyle.Flex;
        }
        else
        {
            ui.style.display = DisplayStyle.None;
        }
    }
}
