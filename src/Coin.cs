using UnityEngine;

/// <summary>
/// A coin already saved by CoinManager is shown empty or hidden from the start of the level.
/// </summary>
public class Coin : MonoBehaviour
{
    public string coinID;
    public int value = 1;
    public Sprite emptyCoinSprite; // Drag in “EmptyCoinCollected” sprite

    void Start()
    {
        if (CoinManager.Instance != null && CoinManager.Instance.IsCollected(coinID))
        {
            ReplaceWithEmptyCoin();
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Only saved coins count as collected here; repeats within a run are ignored by
        // CollectCoin.
        if (other.CompareTag("Player") && !CoinManager.Instance.IsCollected(coinID))
        {
            CoinManager.Instance.CollectCoin(coinID, value);
            // The coin is removed for this scene load only; reloading the level brings it back.
            Destroy(gameObject);
        }
    }

    private void ReplaceWithEmptyCoin()
    {
        // Change sprite to an “empty” version or hide the coin
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (sr != null && emptyCoinSprite != null)
        {
            sr.sprite = emptyCoinSprite;
            // Also disable collider so the player can’t “re-collect” it
            Collider2D col = GetComponent<Collider2D>();
            if (col != null) col.enabled = false;
        }
        else
        {
            // Or just hide the coin if no visual needed
            gameObject.SetActive(false);
        }
    }
}
