/*
 * Keeps one persistent record of which coin IDs have been collected, plus a running coin count,
 * both stored in PlayerPrefs. Coins picked up during a run go into a separate session set and join
 * the permanent set only when FinishRun is called; FailRunOrRestart discards them. The first
 * instance survives scene loads and loads the saved data in Awake, while later duplicates destroy
 * themselves.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class CoinManager : MonoBehaviour
{
    public static CoinManager Instance;

    /// <summary>
    /// Stored as one comma-joined string, so an ID containing a comma would load back as several
    /// IDs.
    /// </summary>
    private HashSet<string> collectedCoinIDs = new HashSet<string>();
    private HashSet<string> sessionCollectedCoins = new HashSet<string>(); // Coins collected in current run
    private int totalCoinsCollected; // Number shown in the lobby
    
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            LoadCollectedCoins();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public bool IsCollected(string coinID)
    {
        return collectedCoinIDs.Contains(coinID);
    }

    public void CollectCoin(string coinID, int value)
    {
        // Checking both sets means picking up the same ID twice in one run, or an ID that is
        // already banked, adds nothing.
        if (!collectedCoinIDs.Contains(coinID) && !sessionCollectedCoins.Contains(coinID))
        {
            sessionCollectedCoins.Add(coinID); // Track during run only
            // The count rises right away, before the coin is banked, so it includes coins from a
            // run that has not finished.
            totalCoinsCollected += value;
            Debug.Log($"Collected coin {coinID}, total coins this run: {totalCoinsCollected}");
        }
    }

    public int GetTotalCoinsCollected()
    {
        return totalCoinsCollected;
    }

    public void SaveCollectedCoins()
    {
        PlayerPrefs.SetString("CollectedCoins", string.Join(",", collectedCoinIDs));
        PlayerPrefs.SetInt("TotalCoins", totalCoinsCollected);
        PlayerPrefs.Save();
    }

    public void LoadCollectedCoins()
    {
        string saved = PlayerPrefs.GetString("CollectedCoins", "");
        if (!string.IsNullOrEmpty(saved))
            collectedCoinIDs = new HashSet<string>(saved.Split(','));
        
        totalCoinsCollected = PlayerPrefs.GetInt("TotalCoins", 0);
    }

    // Run ended by restart or quit
    public void FailRunOrRestart()
    {
        sessionCollectedCoins.Clear(); // Discard any run progress
        // The count is rebuilt from the number of banked IDs, not from their values; three banked
        // coins worth 5 each give 3.
        totalCoinsCollected = collectedCoinIDs.Count; // Show only lobby coins
    }

    // Run ended due to level completion
    public void FinishRun()
    {
        // Merge run coins into collected list
        foreach (var id in sessionCollectedCoins)
            collectedCoinIDs.Add(id);

        // Clearing after the merge means a second FinishRun adds nothing new.
        sessionCollectedCoins.Clear();

        // Save permanently
        PlayerPrefs.SetString("CollectedCoins", string.Join(",", collectedCoinIDs));
        // The saved count is the running total, which already includes this run's values.
        PlayerPrefs.SetInt("TotalCoins", totalCoinsCollected);
        PlayerPrefs.Save();
    }
}
