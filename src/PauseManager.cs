/*
 * Toggles a pause menu and freezes game time through Time.timeScale. It is driven by the Pause
 * action of a PlayerControls input object, which it creates and then enables and disables along
 * with this component. Leaving for the main menu or quitting also discards the coins from the
 * current run.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseManager : MonoBehaviour
{
    public GameObject pauseMenuUI;
    private bool isPaused = false;

    private PlayerControls controls;

    void Awake()
    {
        // Created in Awake so that OnEnable, which runs after it, has an object to enable.
        controls = new PlayerControls();

        // Pause listener
        controls.Player.Pause.performed += ctx => TogglePause();
    }

    void OnEnable()
    {
        controls.Enable();
    }

    void OnDisable()
    {
        controls.Disable();
    }

    void TogglePause()
    {
        if (isPaused)
            Resume();
        else
            Pause();
    }
    
    public void Resume()
    {
        Debug.Log("Resume button pressed");
        pauseMenuUI.SetActive(false);
        Time.timeScale = 1f;
        isPaused = false;
    }

    public void Pause()
    {
        pauseMenuUI.SetActive(true);
        Time.timeScale = 0f;
        isPaused = true;
    }

    public void LoadMainMenu()
    {
        Time.timeScale = 1f; // VERY IMPORTANT
        // Time.timeScale is global and carries over into the loaded scene, so it is restored
        // before leaving or the menu would stay frozen.
        SceneManager.LoadScene("MainMenu");

        // Drops this run's coins and resets the shown total to the banked count.
        CoinManager.Instance.FailRunOrRestart(); // Discard run coins!
    }

    public void QuitGame()
    {
        // Quitting also discards the run's coins, so nothing from an unfinished run is kept in the
        // shown total.
        CoinManager.Instance.FailRunOrRestart(); // Discard run coins!
        Application.Quit();
    }
}
