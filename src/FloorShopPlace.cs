/*
 * One row in the floor shop. Once shown, it waits a delay and then loads its floor preview prefab
 * from Resources as a child. Hiding destroys the preview. Buy buttons pass this row's floor type
 * to the owning FloorShop, so SetFloorShop and SetFloorType must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class FloorShopPlace : MonoBehaviour {
    public int m_coinsPriceAmount;
    public float m_upgradeTime;
    public Text m_coinsPrice;
    public Text m_carrdogsPrice;

    private FloorTypes m_floorType;
    private FloorShop m_floorShop;
    private Transform m_floor;
    private float m_loadingTime = 0.5f;
    private float m_timeFromShowFloor = 0f;
    private bool m_floorShow;

    private string c_floorsInShopFolder = "FloorsInShop\\";

    private void Update()
    {
        // Time counts only while the row is shown and has no preview. Once loaded, m_floor stops
        // further loads.
        if (m_floorShow && m_floor == null)
        {
            m_timeFromShowFloor += Time.deltaTime;
            if (m_timeFromShowFloor > m_loadingTime)
            {
                ShowFloor();
            }
        }
    }

    public void ShowFloor()
    {
        // The prefab path comes from FloorDataManager for this floor type and is placed at the
        // row's origin.
        GameObject loadedFloor = Instantiate(Resources.Load(FloorDataManager.Singleton.GetFloorShopPrefabString(m_floorType)) as GameObject, gameObject.transform);
        loadedFloor.transform.localPosition = Vector3.zero;
        m_floor = loadedFloor.transform;
        m_timeFromShowFloor = m_loadingTime;
        m_floorShow = true;
    }

    public void ShowFloorWithDelay(float delay)
    {
        // Resets the wait. A delay of 0.5 loads the preview on the first frame after more than 0.5
        // s has gone by.
        m_loadingTime = delay;
        m_timeFromShowFloor = 0f;
        m_floorShow = true;
        LoadFloorData();
        m_coinsPrice.text = m_coinsPriceAmount.ToString();
    }

    public void HideFloor()
    {
        m_floorShow = false;
        // The Unity object check also treats a destroyed preview as missing.
        if(m_floor)
        {
            Destroy(m_floor.gameObject);
            m_floor = null;
        }
    }

    public void SetFloorShop(FloorShop floorShop)
    {
        m_floorShop = floorShop;
    }
        
    private void LoadFloorData()
    {
        FloorData floorData = FloorDataManager.Singleton.GetFloorData(m_floorType);

        if(floorData != null)
        {
        }
    }

    public void OnBuyFloorClicked()
    {
        m_floorShop.OnBuyFloorClicked(m_coinsPriceAmount, m_floorType, m_upgradeTime);
    }

    public void OnRandomBuyFloorClicked()
    {
        // A price of 0 always passes the coin check and takes nothing.
        m_floorShop.OnBuyFloorClicked(0, m_floorType, m_upgradeTime);
    }

    public void SetFloorType(FloorTypes floorType)
    {
        m_floorType = floorType;
    }
}
