/*
 * Brick ball view whose sprite reflects its remaining lives, while permanent bricks get a random
 * sprite with random horizontal and vertical flips.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoardSnapshotBallBrick : BoardSnapshotBall {

    public Sprite[] m_lifeVisualizations;

	public override void Initialize(int extraData)
    {
        base.Initialize(extraData);

        if(m_ballTpe == GameBall.Tpe.PermanentBrick)
            RandomizeVisualizationForPermanentBrick();
        else
            UpdateLifeVisualization(extraData);
	}

    private void RandomizeVisualizationForPermanentBrick()
    {
        int id = UnityEngine.Random.Range(0, m_lifeVisualizations.Length);
        float flipX = 1.0f;
        float flipY = 1.0f;
        if(UnityEngine.Random.Range(0, 2) == 1) //setting "max to 1" sets the random number exclusive max
            flipX = -1;
        if(UnityEngine.Random.Range(0, 2) == 1)
            flipY = -1;


        m_image.sprite = m_lifeVisualizations[id];
        // Flipping multiplies the current scale by -1, so each axis is mirrored independently of
        // the other.
        Vector3 curScale = m_image.transform.localScale;
        curScale.x *= flipX;
        curScale.y *= flipY;
        m_image.transform.localScale = curScale;
    }

    private void UpdateLifeVisualization(int numLifes)
    {
        // Lives map to the sprite one index below: 3 lives picks index 2, and with 3 sprites any
        // count above 3 falls back to the last one.
        int id = numLifes - 1;
        if(id >= m_lifeVisualizations.Length)
        {
            m_image.sprite = m_lifeVisualizations[m_lifeVisualizations.Length - 1];
        }
        else
        {
            m_image.sprite = m_lifeVisualizations[id];
        }
    }
}
