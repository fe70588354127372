/*
 * Runs a level-select screen of paged panels, each matched by index to a scene name. Start
 * restores the last page shown from PlayerPrefs, and every page change saves it again and
 * refreshes a best-time label read from RunTimer. It also loads the selected level, the main menu,
 * or the next scene in build order.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class LevelPageManager : MonoBehaviour
{
    public GameObject[] pages;
    /// <summary>
    /// Needs an entry for every page index, because ShowOnlyPage reads sceneNames[index] directly.
    /// </summary>
    public string[] sceneNames; // Scene Names for each page
    private int currentPage = 0;
    
    public TextMeshProUGUI bestTimeText;
    private int currentSceneIndex;

    public void LoadLevel()
    {
        if (currentPage >= 0 && currentPage < sceneNames.Length)
        {
            SceneManager.LoadScene(sceneNames[currentPage]);
        }
        else
        {
            Debug.LogWarning("Scene name missing for this level page!");
        }
    }

    public void BackToMainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }

    void Start()
    {
        // Remembered so LoadNextLevel can step forward from the scene this manager is in.
        currentSceneIndex = SceneManager.GetActiveScene().buildIndex;
        
        // Load last page
        currentPage = PlayerPrefs.GetInt("LastLevelPage", 0);
        // The saved index is used as it is, so it must still be valid for pages and sceneNames.
        ShowOnlyPage(currentPage);
    }

    public void ShowNextPage()
    {
        // Wraps around: with 3 pages, page 2 goes to 0.
        currentPage = (currentPage + 1) % pages.Length;
        ShowOnlyPage(currentPage);
    }

    public void ShowPreviousPage()
    {
        // Adding pages.Length keeps the value non-negative before the modulo: from 0 with 3 pages,
        // (0-1+3)%3 = 2.
        currentPage = (currentPage - 1 + pages.Length) % pages.Length;
        ShowOnlyPage(currentPage);
    }

    void ShowOnlyPage(int index)
    {
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i].SetActive(i == index);
        }
        // Save page index
        PlayerPrefs.SetInt("LastLevelPage", index);
        // Saving happens on every page change, including the first call from Start.
        PlayerPrefs.Save();

        string sceneName = sceneNames[index];

        // Only show Best Time for LevelX scenes
        if (sceneName == "Level0")
        {
            // This assignment has no null check, so bestTimeText must be assigned whenever a
            // Level0 page exists.
            bestTimeText.text = ""; // Leave blank, no Best Time here
            return;
        }
        
        float best = RunTimer.Instance.GetBestTime(sceneName);

        // The placeholder is set first so that it stays visible when the no-record return below is
        // taken.
        if (bestTimeText) 
            bestTimeText.text = "Best Time: -:--:--";
            
        // Only show if the player has completed this level at least once!
        if (best == 0f)
        {
            return; // Don't display a time
        }

        if (bestTimeText)
        {
            int minutes = Mathf.FloorToInt(best / 60f);
            int seconds = Mathf.FloorToInt(best % 60f);
            // The last field holds hundredths of a second: 83.456 s gives 1 minute, 23 seconds and
            // 45, shown as 1:23:45.
            int milliseconds = Mathf.FloorToInt((best * 100f) % 100f);

            bestTimeText.text = $"Best Time: {minutes}:{seconds:00}:{milliseconds:00}";
        }

    }
    
    public void LoadNextLevel()
    {
        // Counts from the build index of the scene that holds this object; past the last build
        // scene it falls back to LevelSelect.
        int nextSceneIndex = currentSceneIndex + 1;

        // Make sure the next scene exists
        if (nextSceneIndex < SceneManager.sceneCountInBuildSettings)
        {
            SceneManager.LoadScene(nextSceneIndex);
        }
        else
        {
            Debug.Log("No more levels to load. You completed the game!");
            
            // Back to level select
            SceneManager.LoadScene("LevelSelect");
        }
    }
}
