/*
 * Copies a shop entry's coin and carrdogs price amounts into their labels on Start. The upgrade
 * time is only stored.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class FloorInShop : MonoBehaviour {
    public int m_coinsPriceAmount;
    public int m_carrdogsPriceAmount;
    public float m_upgradeTime;
    public Text m_coinsPrice;
    public Text m_carrdogsPrice;

	// Use this for initialization
	void Start () {
        m_carrdogsPrice.text = m_carrdogsPriceAmount.ToString();
        m_coinsPrice.text = m_coinsPriceAmount.ToString();
    }
}
