/*
 * Storage popup with an indicator bar and a "current/max" text. FillAndAnimate shows it and plays
 * FadeIn. EndFadeInAnim starts AnimateBar, which waits, runs the displayed amount up to the
 * target, waits again and sets fadeOut. EndFadeOutAnim then hides the popup. A call that comes
 * while the bar is running adds to the target instead of starting over. FillWithDataForFullFill
 * shows a red "FULL!" variant with its own animation, and FillForStaticDisplay sets the values
 * without any animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MagazinePopUp : MonoBehaviour
{
    [HeaderAttribute("Animation")]
    [SerializeField]
    float m_animTotalTime = 1.0f;
    [SerializeField]
    float m_waitBeforeAndAfterMoveIndicator = 1.0f;

    [SerializeField]
    private Text m_storageAmount;
    [SerializeField]
    private RectTransform m_indicatorConstrains;
    [SerializeField]
    private RectTransform m_indicator;

    [SerializeField]
    private Text m_magazineNameText;
    [SerializeField]
    private Color m_defaultFillTextColor;

    private ResourceManager.StorageTypes m_magazineType;

    private int m_storageMaxAmount;

    /// <summary>
    /// A float, so the indicator can move in fractions. The text rounds it.
    /// </summary>
    private float m_displayAmount;
    private int m_targetAmount;

    private Animator m_animator;
    /// <summary>
    /// True from the start of AnimateBar, including its first wait, until the count reaches the
    /// target.
    /// </summary>
    private bool m_isAnimating;

    private void Awake()
    {
        m_animator = gameObject.GetComponent<Animator>();
    }

    public void FillForStaticDisplay(int currentAmount, int maxAmount, ResourceManager.StorageTypes storageType)
    {
        m_displayAmount = currentAmount;
        m_storageMaxAmount = maxAmount;

        UpdateMagazineFillText();

        //get pos x
        m_indicator.anchoredPosition = new Vector2(CalculateCurrentXPos(), m_indicator.anchoredPosition.y);

        //Set and color name
        UpdateStorageNameText(ResourceManager.Singleton.GetStorageName(storageType));
    }

    public void FillWithDataForFullFill(ResourceManager.StorageTypes storageType)
    {
        this.gameObject.SetActive(true);

        //Set and color name
        UpdateStorageNameText(ResourceManager.Singleton.GetStorageName(storageType) + " - FULL!");

        m_storageMaxAmount = ResourceManager.Singleton.GetResourcesMax(storageType);
        m_targetAmount = m_storageMaxAmount;
        m_displayAmount = ResourceManager.Singleton.GetStorageFill(storageType);

        // The text stays red until FillAndAnimate restores the default color.
        m_storageAmount.color = Color.red;

        //get pos x
        m_indicator.anchoredPosition = new Vector2(CalculateCurrentXPos(), m_indicator.anchoredPosition.y);

        UpdateMagazineFillText();

        m_animator.Play("MagazineFull");
    }

    public void FillAndAnimate(int addAmount, ResourceManager.StorageTypes magazineType)
    {
        this.gameObject.SetActive(true);

        m_magazineType = magazineType;
        m_storageMaxAmount = ResourceManager.Singleton.GetResourcesMax(m_magazineType);

        //Set animation
        m_storageAmount.color = m_defaultFillTextColor;
        m_animator.SetBool("fadeOut", false);

        //Check if is currently animating
        if (m_isAnimating == true)
        {
            // The step from AnimateBar's start stays the same, so the added amount takes longer to
            // run instead of speeding up the count.
            m_targetAmount += addAmount;
            // Sends the animator back to Idle, which stops it from fading out over a count that is
            // still running.
            m_animator.Play("Idle"); //NOTE: Reset animation to idle
        }
        else
        {
            //Restart whole logic
            StopAllCoroutines();

            // Counts from the fill minus the added amount up to the fill itself. A fill of 80 with
            // 20 added gives 60 to 80.
            m_displayAmount = ResourceManager.Singleton.GetStorageFill(magazineType) - addAmount;
            m_targetAmount = (int)m_displayAmount + addAmount;

            //get pos x
            m_indicator.anchoredPosition = new Vector2(CalculateCurrentXPos(), m_indicator.anchoredPosition.y);

            //Magazine text
            UpdateMagazineFillText();

            //start animation
            m_animator.Play("FadeIn");
        }

        //Set and color name
        UpdateStorageNameText(ResourceManager.Singleton.GetStorageName(magazineType));
    }

    IEnumerator AnimateBar()
    {
        m_isAnimating = true;

        //float per second
        float step = (m_targetAmount - m_displayAmount) / m_animTotalTime;

        yield return new WaitForSeconds(m_waitBeforeAndAfterMoveIndicator);

        // The indicator is placed before the amount goes up, so each frame shows the previous
        // frame's value. The snap after the loop closes that gap.
        while (m_displayAmount < m_targetAmount)
        {
            float newPosX = CalculateCurrentXPos();
            m_indicator.anchoredPosition = new Vector2(newPosX, m_indicator.anchoredPosition.y);

            m_displayAmount += Time.deltaTime * step;

            UpdateMagazineFillText();

            yield return null;
        }

        m_isAnimating = false;

        //ensure setting to target amount
        m_displayAmount = m_targetAmount;
        m_indicator.anchoredPosition = new Vector2(CalculateCurrentXPos(), m_indicator.anchoredPosition.y);
        UpdateMagazineFillText();

        yield return new WaitForSeconds(m_waitBeforeAndAfterMoveIndicator);

        m_animator.SetBool("fadeOut", true);
    }

    private float CalculateCurrentXPos()
    {
        // The ratio is clamped so that an over-full storage can't push the indicator past the bar.
        // For 60 of 100 on a 400-wide bar the indicator sits at 240.
        float percentageToFull = Mathf.Clamp(m_displayAmount / m_storageMaxAmount, 0, 1);
        float pixelWidthOfFill = percentageToFull * m_indicatorConstrains.rect.width;

        return pixelWidthOfFill;
    }

    private void UpdateStorageNameText(string text)
    {
        m_magazineNameText.text = text;
    }

    private void UpdateMagazineFillText()
    {
        m_storageAmount.text = string.Format("{0}/{1}", Mathf.RoundToInt(m_displayAmount), m_storageMaxAmount);
    }

    public void EndFadeInAnim()
    {
        StartCoroutine(AnimateBar());
    }

    public void EndFullShake()
    {
        // Sets fadeOut for the full-storage variant, which doesn't run AnimateBar.
        m_animator.SetBool("fadeOut", true);
    }

    public void EndFadeOutAnim()
    {
        // Clears the flag so that the next FadeIn doesn't fade out right away.
        m_animator.SetBool("fadeOut", false);
        this.gameObject.SetActive(false);
    }
}
