using UnityEngine;

public class ContestPrizesWindow : MonoBehaviour, PopupWindow.Listner
{
    public ContestPrize[] m_buttons; 
    public CenteringLayout m_layout;
    public PopupWindow m_window;

	void Awake ()
    {
	    
	}

    public void ShowForContest(CachedContestBasicData contest)
    {
        // Off while the buttons are set up, so enabling at the end lays them out and shows the
        // popup, even when it is already open.
        gameObject.SetActive(false);

        for(int i = 0; i < m_buttons.Length; ++i)
        {
            m_buttons[i].gameObject.SetActive(false);
        }

        for(int i = 0; i < contest.Rewards.Length; ++i)
        {
            // Every prize button is hidden first, so only as many stay visible as this contest has
            // rewards; a contest with more rewards than buttons would index past the array.
            m_buttons[i].gameObject.SetActive(true);
            m_buttons[i].Initialize(contest.Rewards[i], i, contest.ContestID);
        }
        gameObject.SetActive(true);
    }
    
    void OnEnable()
    {
        // Layout is rearranged on enable, after ShowForContest has activated the wanted buttons,
        // so the hidden ones take no space.
        m_layout.RearrangeChildren();
        m_window.Show(string.Empty, this);
    }

    public bool OnCloseWindowClicked() {
        return true;
    }
}
