/*
 * When the Player enters this trigger, shows the win screen, freezes time, banks the run's coins,
 * records the best time for the current scene and then stops the timer.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FinishLevel : MonoBehaviour
{
    public GameObject winUI;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Player"))
        {
            return;
        }

        // Enable win UI
        if (winUI != null)
        {
            winUI.SetActive(true);
        }

        // Stop time
        Time.timeScale = 0;
        
        // The CoinManager and RunTimer singletons must both exist at this point, or these calls
        // throw.
        CoinManager.Instance.FinishRun();
        
        // Save time
        RunTimer.Instance.SaveBestTime(SceneManager.GetActiveScene().name);
        
        // Stop timer
        RunTimer.Instance.StopTimer();
    }
}
