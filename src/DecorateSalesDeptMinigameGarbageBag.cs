/*
 * Passes a press on this bag to the sales floor, which hides and removes the bag.
 */
using UnityEngine;

public class DecorateSalesDeptMinigameGarbageBag : MonoBehaviour
{
    [SerializeField]
    DecorateSalesDeptMinigameFloor m_floor;
    public void OnGarbagePressed()
    {
        m_floor.OnGarbagePressed(this);
    }
}
