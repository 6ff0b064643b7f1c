/*
 * Each frame, hides the hand while the game board reports busy and shows it otherwise.
 */
using UnityEngine;

public class TutorialHandController : MonoBehaviour {

    public Transform m_hand;

    private void Update() {
        m_hand.gameObject.SetActive(!GameBoard.Singleton.IsBoardBusy());
    }
}
