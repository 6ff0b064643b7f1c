using UnityEngine;

/// <summary>
/// Told by a FingerFollower where the followed finger goes down, moves (in screen pixels) and
/// lifts.
/// </summary>
public interface FingerFollower_listner
{
    void OnFingerDown(Vector2 position);
    void OnFingerMoved(Vector2 moved_by, Vector2 curr_pos);
    void OnFingerUp();
}
