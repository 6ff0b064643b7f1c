/*
 * Switches a grid cell's background sprite between dark, light and shadow looks. The shadow look
 * also moves the sprite to sorting order -2, scales it to 22 and hides the frame. The dark and
 * light looks only show the frame again and leave the order and scale as they are.
 */
using UnityEngine;

public class GridBackgroundObject : MonoBehaviour
{
    public SpriteRenderer m_main;
    public SpriteRenderer m_frame;

    public Sprite m_dark;
    public Sprite m_light;
    public Sprite m_shadow;
    public void ChangeToDark()
    {
        m_main.sprite        = m_dark;
        m_frame.gameObject.SetActive(true);
    }

    public void ChangeToLight()
    {
        m_main.sprite = m_light;
        m_frame.gameObject.SetActive(true);
    }

    public void ChangeToShadow()
    {
        m_main.sprite = m_shadow;
        m_main.sortingOrder = -2;
        m_main.transform.localScale = new Vector3(22,22,1);
        m_frame.gameObject.SetActive(false);
    }
}
