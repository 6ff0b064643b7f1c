/*
 * One ball icon with an optional accessory overlay. SetNewVisParams picks the sprite for
 * m_currBallType from m_ballsVis and switches on only the image of m_currAccessory, turning off
 * every other accessory image. Start applies the values set in the inspector, and ShowWithAccesory
 * applies new ones.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ModeVisBall : MonoBehaviour
{
    public VisSprite[] m_ballsVis;
    public VisAccessory[] m_accessories;
    public Image m_ballImage;

    public Accessories m_currAccessory;
    public GameBall.Tpe m_currBallType = GameBall.Tpe.Blue;

    public enum Accessories
    {
        None = 0,
        GreenTick,
        RedCross,
        Plus,
        Minus,
        ExclamationMark,
        Count
    }

    [Serializable]
    public class VisAccessory
    {
        public Transform img;
        public Accessories tpe = Accessories.GreenTick;
    }

    [Serializable]
    public class VisSprite
    {
        public Sprite spritePrefab;
        public GameBall.Tpe tpe = GameBall.Tpe.Count;
    }

    private void Start()
    {
        SetNewVisParams();
    }

    public void ShowWithAccesory(GameBall.Tpe ballTpe, Accessories accessory)
    {
        m_currBallType = ballTpe;
        m_currAccessory = accessory;

        SetNewVisParams();
    }

    private void SetNewVisParams()
    {
        m_ballImage.sprite = GetSpritePrefab(m_currBallType);

        // Walks every accessory value below Count. For example, with Minus current the Minus image
        // turns on and the GreenTick, RedCross, Plus and ExclamationMark images turn off. None
        // normally has no entry, so it toggles nothing.
        for (int i = 0; i < (int)Accessories.Count; ++i)
        {
            Accessories accessory = (Accessories)i;
            ToggleAccessory(accessory, m_currAccessory == accessory);
        }
    }

    private Sprite GetSpritePrefab(GameBall.Tpe tpe)
    {
        for (int i = 0; i < m_ballsVis.Length; ++i)
        {
            if (m_ballsVis[i].tpe == tpe)
            {
                return m_ballsVis[i].spritePrefab;
            }
        }

        // With no match the image gets a null sprite.
        Debug.LogError("Sprite not found");
        return null;
    }

    private void ToggleAccessory(Accessories accessory, bool isOn)
    {
        for (int i = 0; i < m_accessories.Length; ++i)
        {
            // Only the first entry of a given type is toggled, and types with no entry are
            // ignored.
            if (m_accessories[i].tpe == accessory)
            {
                m_accessories[i].img.gameObject.SetActive(isOn);
                return;
            }
        }
    }
}
