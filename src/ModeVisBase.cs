using UnityEngine;
using System.Collections.Generic;

// use this to handle game mode visualization in my popup description
public class ModeVisBase : MonoBehaviour
{
    public string m_modeDestTextId;

    public virtual void Awake()
    {
    }

    // Use this for initialization
    public virtual void Start()
    {
    }

    public virtual void OnDestroy()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void SwitchVisToSignWindowMode()
    {

    }

    public virtual void OnBoardIdle(List<GameBall.Tpe> currentBalls, List<GameBall.Tpe> nextBalls)
    {

    }

    public virtual void SwitchVisToDescWindowMode()
    {
        // Enlarges the picture by 1.25 in all axes for the description window.
        transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
        
    }

    public virtual void InitializeForFreePlayLvl(CampaignLvl lvl)
    {

    }

}
