/*
 * Scales this object every frame so its sprite's height is a set fraction of the main orthographic
 * camera's view height.
 */
using UnityEngine;

public class AdjustSpriteToScreen : MonoBehaviour
{
    public float m_spriteToScreenHeightRatio = 1.0f;

    // Use this for initialization
    void Start()
    {
        ResizeToCamera();
    }

    void Update()
    {
        ResizeToCamera();
    }

    public void ResizeToCamera()
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();

        // The orthographic size is half the view height, so a size of 5 with a ratio of 0.5 gives
        // 5 world units.
        float heightToFit = Camera.main.orthographicSize * 2 * m_spriteToScreenHeightRatio;

        transform.localScale = new Vector3(heightToFit / sr.sprite.bounds.size.y, heightToFit / sr.sprite.bounds.size.y, 1.0f);
    }
}
