using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// Minigame part, while pressing changes color;
public class PaintMinigamePart : MonoBehaviour
{
    // maximum two parts

    // Sprites
    private Sprite m_sprite1;
    private Sprite m_sprite2;

    /// <summary>
    /// None leaves the image unchanged in SetSprites and makes ChangePartColor only spawn the
    /// effect.
    /// </summary>
    public enum CurretnSprite
    {
        None,
        Sprite1,
        Sprite2
    }

    private CurretnSprite m_currentSprite;

    // Image
    [SerializeField] private Image m_partsImage;
    /// <summary>
    /// A new effect is created under this part on every press and only goes away with the part or
    /// by itself.
    /// </summary>
    [SerializeField] private Transform m_fxChangeColorPrefab;

    private PaintMinigameWindow m_minigameWindow;

    public CurretnSprite GetCurrentSprite
    {
        get
        {
            return m_currentSprite;
        }
    }

    // Init
    // Minigame window for single part, should be given anything said above
    public void Initialize(PaintMinigameWindow minigameWindow)
    {
        m_minigameWindow = minigameWindow;
    }

    // On Part Pressed to chagne and check if minigame completed
    public void OnPartPressed()
    {
        // Change color localy, either on 1 or 2
        ChangePartColor();
        // Status check
        m_minigameWindow.OnAnyPartPressed();
    }

    // Setting sprites for 2 colors, and start color
    public void SetSprites(Sprite color1, Sprite color2, CurretnSprite currentColor)
    {
        m_sprite1 = color1;
        m_sprite2 = color2;
        m_currentSprite = currentColor;

        if (currentColor == CurretnSprite.Sprite1)
        {
            m_partsImage.sprite = m_sprite1;
        }
        else if (currentColor == CurretnSprite.Sprite2)
        {
            m_partsImage.sprite = m_sprite2;
        }
    }

    // Change on button pres to another;
    public void ChangePartColor()
    {
        if (m_currentSprite == CurretnSprite.Sprite1)
        {
            m_partsImage.sprite = m_sprite2;
            m_currentSprite = CurretnSprite.Sprite2;
        }
        else if (m_currentSprite == CurretnSprite.Sprite2)
        {
            m_partsImage.sprite = m_sprite1;
            m_currentSprite = CurretnSprite.Sprite1;
        }


        Transform l_fx = Instantiate(m_fxChangeColorPrefab, this.transform);
        // Negative z puts the effect in front of the part image.
        l_fx.localPosition = new Vector3(0, 0, -5);
    }

    /// <summary>
    /// Forces the second colour without the effect or a window check, for setting up parts in code.
    /// </summary>
    public void SetPartColorTo2()
    {
        m_partsImage.sprite = m_sprite2;
        m_currentSprite = CurretnSprite.Sprite2;
    }

    public void DestoySelfWithDelay()
    {
        StartCoroutine(DestroyCoroutine());
    }

    private IEnumerator DestroyCoroutine()
    {
        yield return new WaitForSeconds(1f);
        Destroy(this.gameObject);
    }
}
