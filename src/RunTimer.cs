using UnityEngine;

/// <summary>
/// Counts the run's time from the scene's load and keeps each level's best time in PlayerPrefs.
/// </summary>
public class RunTimer : MonoBehaviour
{
    public static RunTimer Instance;

    private float runTime;
    private bool isRunning = true;

    void Awake()
    {
        // Last RunTimer to wake is the one the scripts use.
        Instance = this;
    }

    void Update()
    {
        // Scaled time, so a pause or the finish (timeScale 0) stops the count.
        if (isRunning)
            runTime += Time.deltaTime;
    }

    public void StopTimer()
    {
        isRunning = false;
    }

    public void SaveBestTime(string sceneName)
    {
        float best = GetBestTime(sceneName);
        if (best == 0f || runTime < best)
        {
            PlayerPrefs.SetFloat("BestTime_" + sceneName, runTime);
            PlayerPrefs.Save();
        }
    }

    // 0 when the level was never completed.
    public float GetBestTime(string sceneName)
    {
        return PlayerPrefs.GetFloat("BestTime_" + sceneName, 0f);
    }
}
