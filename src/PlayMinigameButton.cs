/*
 * Declares a MonoBehaviour whose Start and click handler are both empty.
 */
using UnityEngine;

public class PlayMinigameButton : MonoBehaviour
{

    void Start()
    {
    }

    public void OnClickPlayMiniGame()
    {
    }
}
