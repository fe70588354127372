/*
 * Writes CoinManager's running coin total into a lobby text field as a fraction of a fixed 7, once
 * on Start and again each time UpdateCoinDisplay is called.
 */
using UnityEngine;
using TMPro;

public class LobbyCoinDisplay : MonoBehaviour
{
    public TextMeshProUGUI coinCountText; // Drag your CoinCountText into this

    void Start()
    {
        UpdateCoinDisplay();
    }

    public void UpdateCoinDisplay()
    {
        if (CoinManager.Instance == null || coinCountText == null)
        {
            Debug.LogWarning("Missing CoinManager instance or coinCountText assignment");
            return;
        }

        int total = CoinManager.Instance.GetTotalCoinsCollected();
        // The total comes from GetTotalCoinsCollected, which can include coins from a run that has
        // not been banked.
        coinCountText.text = $"{total}/7"; // You have 7 coins per level
    }
}
