/*
 * One falling brick of the construction minigame. After SetBrickPositions places it above its
 * target, Update fades it in and slides it down at Speed units per second. When it reaches the
 * target's y it plays a landing sound and stops updating.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConstructionMinigameBrick : MonoBehaviour
{
    Vector3 m_endposition;
    public Image m_brickImage;
    public AudioClip m_fallSound;

    /// <summary>
    /// Static, so it is shared by all bricks: landings less than 0.2 seconds apart play one sound.
    /// </summary>
    public static float m_lastBrickPlaySound = 0;
    public float Speed { get; set; }
    public float m_alphaSpeed = 2;

    bool m_brickmoving = true;

    void Update()
    {
        if (m_brickmoving)
        {
            if (m_brickImage.color.a < 1)
            {
                //----Slowly increase brickAlpha
                Color a = m_brickImage.color;
                // Alpha rises by m_alphaSpeed per second, so the default of 2 makes a brick opaque
                // in half a second.
                a.a = a.a + m_alphaSpeed * Time.deltaTime;
                m_brickImage.color = a;
            }

            // Only y is tested because the start and target share x and z.
            if (transform.localPosition.y > m_endposition.y)
            {
                MoveBrick();
            }
            else
            {
                //----Play sound
                if (Time.time - m_lastBrickPlaySound > 0.2f)
                {
                    GameSoundManager.Singleton.PlaySound2DOnce(m_fallSound);
                    m_lastBrickPlaySound = Time.time;
                }
                m_brickmoving = false;
            }
        }
    }

    public void SetBrickPositions(Vector3 endPosition, float startingY)
    {
        m_endposition = endPosition;
        transform.localPosition = new Vector3(endPosition.x, startingY, endPosition.z);
    }

    void MoveBrick()
    {
        float step = Speed * Time.deltaTime;
        transform.localPosition = Vector3.MoveTowards(transform.localPosition, m_endposition, step);

        //----Snap to position
        if (transform.localPosition.y <= m_endposition.y)
        {
            transform.localPosition = m_endposition;
        }
    }

    public void SetBrickGraphic(Sprite newGraphic)
    {
        gameObject.GetComponent<Image>().sprite = newGraphic;
    }
}
