/*
 * Hides the assigned on-screen controls object when the scene starts.
 */
using UnityEngine;

public class MobileControlsVisibility : MonoBehaviour
{
    public GameObject playerControlls;
    
    void Start()
    {
        playerControlls.SetActive(false);
    }
}
