/*
 * Runs one tappable slot of the shape-fitting minigame. Initialize must come first: it stores the
 * sprite pair, the slot index and the owning window, shows the empty sprite and hides the fail
 * mark. A press disables the button and asks the window whether this index is the one wanted next,
 * then shows the filled sprite with the OK sound, or plays the fail sound and shows the fail mark.
 * The window can press a part itself (autoPressed) to pre-place pieces, and it removes old parts
 * through the delayed destroy.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// One of many Parts of a shape in Minigame
public class FitShapePart : MonoBehaviour
{
    // Two sprites for a shape, empty shape and with a shape
    private FitShapesMinigameWidnow.ShapesOfParts m_partShape;
    private FitShapesMinigameWidnow m_fitShapeMinigameWidnow;
    [SerializeField] private Image m_shapeImage;
    [SerializeField] private Button m_shapeButton;
    [SerializeField] private Image m_failImage;
    [SerializeField] private SharedSoundsManager.ESounds m_soundShapeOK = SharedSoundsManager.ESounds.RabbitBtnClick;
    [SerializeField] private SharedSoundsManager.ESounds m_soundShapeFail = SharedSoundsManager.ESounds.MinigameBadTap;

    /// <summary>
    /// Slot index in the level's place list, which the window compares with the index it wants
    /// next.
    /// </summary>
    private int m_partIndex;

    // Getters
    public Sprite GetEmptyShape
    {
        get
        {
            return m_partShape.m_emptyShape;
        }
    }
    public Sprite GetFilledShape
    {
        get
        {
            return m_partShape.m_shape;
        }
    }
    // Init
    public void Initialize(FitShapesMinigameWidnow.ShapesOfParts partShape, int partIndex, FitShapesMinigameWidnow fitShapeMinigameWidnow)
    {
        m_partShape = partShape;
        m_shapeImage.sprite = partShape.m_emptyShape;
        m_partIndex = partIndex;
        m_failImage.gameObject.SetActive(false);
        m_fitShapeMinigameWidnow = fitShapeMinigameWidnow;
    }

    // ShapeButtonPressed
    public void OnShapePressed(bool autoPressed = false)
    {
        // A tap while the level slides in is ignored, so the part stays live and shows no fail
        // mark.
        if (!autoPressed && m_fitShapeMinigameWidnow.IsLevelAnimating)
        {
            return;
        }
        // The button is disabled before the window is asked, so each part can be answered only
        // once, whether the answer is right or wrong.
        m_shapeButton.interactable = false;
        // This call can clear the level and start the next one. This part is then only scheduled
        // for destruction, so the sprite and sound changes below still run on a live object.
        if (m_fitShapeMinigameWidnow.OnShapePressed(m_partIndex, autoPressed))
        {
            m_shapeImage.sprite = m_partShape.m_shape;
            // PLay sound;
            if(m_soundShapeOK != SharedSoundsManager.ESounds.None)
            {
                SharedSoundsManager.Singleton.PlaySound(m_soundShapeOK, 0, false);
            }
        }
        else
        {
            // Sound;
            if (m_soundShapeFail != SharedSoundsManager.ESounds.None)
            {
                SharedSoundsManager.Singleton.PlaySound(m_soundShapeFail, 0, false);
            }
            m_failImage.gameObject.SetActive(true);
        }
    }

    public void SetInteractableFalse()
    {
        m_shapeButton.interactable = false;
    }

    public void DestoySelfWithDelay()
    {
        StartCoroutine(DestroyCoroutine());
    }

    private IEnumerator DestroyCoroutine()
    {
        // The one-second wait keeps the part and its filled or fail look on screen while the next
        // level moves in, rather than removing it at once.
        yield return new WaitForSeconds(1f);
        Destroy(this.gameObject);
    }
}
