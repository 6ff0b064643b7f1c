using UnityEngine;

/// <summary>
/// Tower change button for the Rocket view. It shows a glow while a rocket part is ready to build and the Rocket view is not the current one.
/// </summary>
public class RocketChangeButton : TowerChangerButton , RocketManager.RocketManagerListner
{
    [SerializeField]
    private Transform m_rocketGlow;
    private bool m_rocketPartReadyToBuild = false;

    /// <summary>
    /// The ready state is read after registering, so a rocket part that became ready before this
    /// button existed still lights the glow.
    /// </summary>
    protected override void Start()
    {
        m_rocketGlow.gameObject.SetActive(false);
        base.Start();
        RocketManager.Singleton.AddToRocketListenersList(this);
        if (RocketManager.Singleton.IsPartOfRocketReadyToBuild)
            OnRocketPartsReadyToBuild();
    }

    public void OnRocketPartsReadyToBuild()
    {
        m_rocketPartReadyToBuild = true;
        m_rocketGlow.gameObject.SetActive(true);
    }

    public void NoRocketPartsReadyToBuild()
    {
        m_rocketPartReadyToBuild = false;
        m_rocketGlow.gameObject.SetActive(false);
    }

    /// <summary>
    /// The glow stays hidden while the Rocket view is current. It comes back on leaving that view
    /// if a part is still ready.
    /// </summary>
    public override void TowerWasChanged(TowerSlider.SliderPlace targetTpe)
    {
        base.TowerWasChanged(targetTpe);
        if (targetTpe == TowerSlider.SliderPlace.Rocket)
        {
            m_rocketGlow.gameObject.SetActive(false);
        }
        else if(m_rocketPartReadyToBuild)
        {
            m_rocketGlow.gameObject.SetActive(true);
        }
    }

    private void OnDestroy()
    {
        RocketManager.Singleton.RemoveListnerFromRocketListenersList(this);
    }
}
