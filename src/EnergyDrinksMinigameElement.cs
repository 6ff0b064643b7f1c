/*
 * One fruit on the conveyor belt. It holds the sprite and the type ID that the window compares
 * with the pressed button. A move runs as a coroutine that starts the window's belt animator and
 * freezes it again when the fruit arrives. A move into the bottle destroys the fruit on arrival. A
 * fruit that didn't fit plays the fail sound, shows its fail effect, hides its sprite and is
 * destroyed after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnergyDrinksMinigameElement : MonoBehaviour
{
    [SerializeField]
    private Image m_elementSprite;
    [SerializeField]
    private Transform m_failFX;

    /// <summary>
    /// Sound for a fruit that fits. Setting this or the fail sound to None skips playback.
    /// </summary>
    [SerializeField]
    SharedSoundsManager.ESounds m_soundFruitOK = SharedSoundsManager.ESounds.MinigameFruitToJuice;
    [SerializeField]
    SharedSoundsManager.ESounds m_soundFruitFail = SharedSoundsManager.ESounds.MinigameFruiFail;

    private int m_elementTypeID;
    private EnergyDrinksMinigameWindow m_energyDrinksMinigameWindow;

	/// <summary>
	/// Matches the index of the sprite and of the button that accepts this fruit.
	/// </summary>
	public int GetTypeID
    {
        get { return m_elementTypeID; }
    }

    public void Initialize(Sprite sprite, int typeID, EnergyDrinksMinigameWindow energyDrinksMinigameWindow)
    {
        m_elementSprite.sprite = sprite;
        m_elementTypeID = typeID;
        m_failFX.gameObject.SetActive(false);
        m_energyDrinksMinigameWindow = energyDrinksMinigameWindow;
    }

    public void MoveElement(Vector3 newposition, float speed)
    {
        StartCoroutine(MoveElementToNewPositionCoroutine(newposition, speed));
    }

    public void MoveElementToBottle(Vector3 finalPosition, float speed)
    {
        if (m_soundFruitOK != SharedSoundsManager.ESounds.None)
        {
            SharedSoundsManager.Singleton.PlaySound(m_soundFruitOK);
        }
        StartCoroutine(MoveElementToNewPositionCoroutine(finalPosition, speed, true));
    }

    public void DestroyElementAfterItDidntFit(float destructionDelay)
    {
        if (m_soundFruitFail != SharedSoundsManager.ESounds.None)
        {
            SharedSoundsManager.Singleton.PlaySound(m_soundFruitFail);
        }
        m_failFX.gameObject.SetActive(true);
        // Only the sprite is hidden, not the object, so the fail effect stays visible until the
        // delayed Destroy.
        m_elementSprite.enabled = false;
        StartCoroutine(DelayedDestruction(destructionDelay));
    }

    private IEnumerator MoveElementToNewPositionCoroutine(Vector3 newposition, float speed, bool final = false)
    {
        m_energyDrinksMinigameWindow.FreezeAndUnfreezeBeltAnimation(false);
        // The loop runs only while the target lies left of the fruit. A target at or right of it
        // skips straight to the snap. Each frame moves at most speed × deltaTime.
        while (newposition.x < transform.position.x)
        {
            float step = speed * Time.deltaTime;
            transform.position = Vector3.MoveTowards(transform.position, newposition, step);
            yield return null;
        }
        // Snaps to the exact target after the last frame's step.
        transform.position = newposition;
        m_energyDrinksMinigameWindow.FreezeAndUnfreezeBeltAnimation(true);
        // The move into the bottle ends the fruit. A plain shift keeps it on the belt.
        if (final)
        {
            Destroy(gameObject);
        }
    }

    IEnumerator DelayedDestruction(float destructionDelay)
    {
        yield return new WaitForSeconds(destructionDelay);
        Destroy(gameObject);
    }
}
