/*
 * Ball view that shows its extra data as a multiplier label, such as "x3".
 */
using UnityEngine;
using UnityEngine.UI;

public class BoardSnapshotBallUniversal : BoardSnapshotBall {

    public Text m_mulText;

	public override void Initialize(int extraData)
    {
        base.Initialize(extraData);
        m_mulText.text = "x" + extraData;
	}
}
