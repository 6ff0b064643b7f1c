/*
 * A pickup in the world that holds an amount of one resource plus optional XP. Initialize logs
 * analytics and registers a new pickup with CollectablesManager, while InitializeFromSave and
 * Resave read and write the same prefix-keyed fields so the pickup survives a reload. A collect
 * press adds as much as ResourceManager will take, keeps the leftover, resaves and destroys the
 * object once nothing is left. When nothing at all fits, it plays the storage-full sound and shows
 * a popup instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectableResource : MonoBehaviour {
    [SerializeField]
    private Image               m_productionImage;

    [SerializeField]
    private Text                m_amountText;

    [SerializeField]
    private Button              m_collectBtn;

    private int                 m_resourceAmount;
    private int                 m_xpAmount;
    ResourceManager.ResourcesTypes  m_resourceType      = ResourceManager.ResourcesTypes.Coins;
    ResourceManager.AddMode         m_addMode;
    /// <summary>
    /// Empty unless the creator passes an id; saved under the "_listner" key and rewritten by
    /// ChangeListnerId.
    /// </summary>
    public  string              CollectedListnerId      { get; private set; }

    private void Awake() {
    }

    public void Initialize(int resourceAmount, ResourceManager.ResourcesTypes resourceType, int xpAmount, ResourceManager.AddMode addMode, Vector3 position, ResourceSourceCategory sourceCategory, string sourceName, string collectedListnerId = "") {

        // Analytics
        PlayerAnalyticsManager.Singleton.OnResourceEvent(resourceAmount >= 0, resourceType, resourceAmount, sourceCategory.ToString(), sourceName);
        // Both this XP event and the one above count as a gain when the amount is not negative;
        // the XP event is logged even when it is zero.
        PlayerAnalyticsManager.Singleton.OnResourceEvent(xpAmount >= 0, ResourceManager.ResourcesTypes.XP, xpAmount, sourceCategory.ToString(), sourceName);

        // Resources

        this.transform.position = position;
        this.transform.parent   = CollectablesManager.Singleton.CollectablesParent;

        this.m_resourceAmount   = resourceAmount;
        this.m_resourceType     = resourceType;
        this.m_addMode          = addMode;
        this.m_xpAmount         = xpAmount;
        this.CollectedListnerId = collectedListnerId;

        UpdateVisualization();
        // Only new pickups register here; InitializeFromSave does not make this call.
        CollectablesManager.Singleton.OnCollectableCreated(this);
    }

    public void InitializeFromSave(string prefix) {
        // Every key matches one that Resave writes with the same prefix; a missing key falls back
        // to the default given in the call.
        m_resourceAmount         = GameSaveManager.Singleton.GetInt(prefix + "_amount", 0);
        m_resourceType           = (ResourceManager.ResourcesTypes)GameSaveManager.Singleton.GetInt(prefix + "_tpe", -2);
        m_addMode                = (ResourceManager.AddMode)GameSaveManager.Singleton.GetInt(prefix + "_add", 0);
        m_xpAmount               = GameSaveManager.Singleton.GetInt(prefix + "_xp_amount", 0);

        var posX                 = GameSaveManager.Singleton.GetFloat(prefix + "_pos_x", 0.0f);
        var posY                 = GameSaveManager.Singleton.GetFloat(prefix + "_pos_y", 0.0f);
        var posZ                 = GameSaveManager.Singleton.GetFloat(prefix + "_pos_z", 0.0f);
        CollectedListnerId       = GameSaveManager.Singleton.GetString(prefix + "_listner", string.Empty);

        transform.position       = new Vector3(posX, posY, posZ);
        transform.parent         = CollectablesManager.Singleton.CollectablesParent;

        UpdateVisualization();
    }

    public void Resave(string prefix) {
        GameSaveManager.Singleton.SetInt(prefix + "_amount", m_resourceAmount);
        GameSaveManager.Singleton.SetInt(prefix + "_tpe", (int)m_resourceType);
        GameSaveManager.Singleton.SetInt(prefix + "_add", (int)m_addMode);
        GameSaveManager.Singleton.SetInt(prefix + "_xp_amount", this.m_xpAmount);
        GameSaveManager.Singleton.SetFloat(prefix + "_pos_x", transform.position.x);
        GameSaveManager.Singleton.SetFloat(prefix + "_pos_y", transform.position.y);
        GameSaveManager.Singleton.SetFloat(prefix + "_pos_z", transform.position.z);
        GameSaveManager.Singleton.SetString(prefix + "_listner", CollectedListnerId);
    }

    /// <summary>
    /// A workplace whose floor moved takes its waiting pickup along; true when this one was its.
    /// </summary>
    public bool ChangeListnerId(string oldId, string newId, ResourceManager.ResourcesTypes resourceType) {
        // The old id and the resource type must both match; otherwise nothing changes and false is
        // returned.
        if (CollectedListnerId != oldId || m_resourceType != resourceType) {
            return false;
        }
        CollectedListnerId = newId;
        return true;
    }

	public static CollectableResource CreateNewCollectableResource() {
        // Only creates the object; Initialize or InitializeFromSave must still run to set its
        // data, position and parent.
        GameObject inst         = Instantiate(Resources.Load("CollectableResource")) as GameObject;
        return inst.GetComponent<CollectableResource>();
	}

    private void UpdateVisualization() {
        m_productionImage.sprite    = ResourceManager.Singleton.GetResourceSprite(m_resourceType);
        m_amountText.text           = m_resourceAmount.ToString();
    }

    public void OnCollectBtnClicked() {
        TryToCollectResource();
    }

    // Returns the amount of resources left
    private int TryToCollectResource() {
        // The call returns the part that did not fit: 50 offered with room for 30 returns 20.
        int leftOverResource        = ResourceManager.Singleton.AddResourceNoAnalytics(m_resourceAmount, m_resourceType, m_addMode);

        // Any partial acceptance counts as success; the storage-full branch runs only when the
        // leftover equals the full amount.
        bool hasEnoughSpaceForRabbit    = leftOverResource != m_resourceAmount;

        if (hasEnoughSpaceForRabbit) {
            EventManager.Singleton.OnCollectableCollectEvent(this.m_resourceType);
            SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.RabbitIncreaseCurrency);

            // XP is granted once in OverMax mode and then zeroed, so collecting the leftover later
            // does not award it again.
            if (this.m_xpAmount != 0) {
                ResourceManager.Singleton.AddResourceNoAnalytics(this.m_xpAmount, ResourceManager.ResourcesTypes.XP, ResourceManager.AddMode.OverMax);
                ResourceManagerVisual.Singleton.VisualizeEarn(gameObject, ResourceManagerVisual.Singleton.GetTargetCollectPosition(ResourceManager.ResourcesTypes.XP), 
                                                              ResourceManager.ResourcesTypes.XP, this.m_xpAmount);
                this.m_xpAmount = 0;
            }

            // Only the accepted part is shown: with 50 offered and 20 left, the visual shows 30.
            ResourceManagerVisual.Singleton.VisualizeEarn(gameObject, ResourceManagerVisual.Singleton.GetTargetCollectPosition(m_resourceType), m_resourceType, m_resourceAmount - leftOverResource);
            m_resourceAmount        = leftOverResource;
            UpdateVisualization();
            // Resaving here stores the reduced amount and the cleared XP.
            CollectablesManager.Singleton.ResaveCollectable(this);
        } else {
            SharedSoundsManager.Singleton.PlaySound(SharedSoundsManager.ESounds.RabbitStorageFull);

            Debug.Log("Your storage is full!");
            MagazinePopUp newMagaizne           = ResourceManagerVisual.Singleton.SpawnPopUpMagazine();
            newMagaizne.FillWithDataForFullFill(ResourceManager.Singleton.GetMagazineType(m_resourceType));
        }

        // Only a pickup that was fully taken is unregistered and destroyed; a partly taken one
        // stays with its reduced amount.
        if (leftOverResource == 0) {
            CollectablesManager.Singleton.OnCollectableCollected(this);
            Destroy(gameObject);
        }

        return leftOverResource;
    }
}
