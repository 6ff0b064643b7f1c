/*
 * Base view for one snapshot ball: Initialize hides the frozen overlay, and the Decorate methods
 * then show that overlay or halve the main image's alpha to mark filler balls.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoardSnapshotBall : MonoBehaviour {

    public Image m_image;
    public Image m_frozenImage;

    public GameBall.Tpe m_ballTpe = GameBall.Tpe.Blue;

    public virtual void Initialize(int extraData)
    {
        if(m_frozenImage != null)
            m_frozenImage.gameObject.SetActive(false);
    }

    public void DecorateAsFrozenBall()
    {
        m_frozenImage.gameObject.SetActive(true);
    }

    public void DecorateAsUnimportantBall()
    {
        Color col = m_image.color;
        col.a = 0.5f;
        m_image.color = col;
    }
}
