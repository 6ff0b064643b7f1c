// Stand-in for the game's ad service plug-in (AdsManager, a component of the "AdsManager" prefab
// beside GameAdsManager). There are no ads here: an ad is ready while none is playing, and a
// rewarded ad "plays" for m_adSeconds of game time, then is reported watched to its listener, once.
using System.Collections;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    public interface Listner
    {
        void OnAddShowSuccess();

        void OnAddShowFail();
    }

    public float m_adSeconds = 2f;

    private bool m_playing;

    public bool IsAddRead()
    {
        return !m_playing;
    }

    public void ShowRewardedAd(Listner listner)
    {
        if (m_playing)
        {
            listner.OnAddShowFail();
            return;
        }
        StartCoroutine(PlayAd(listner));
    }

    private IEnumerator PlayAd(Listner listner)
    {
        m_playing = true;
        Debug.Log("Ad playing");
        yield return new WaitForSeconds(m_adSeconds);
        m_playing = false;
        listner.OnAddShowSuccess();
    }
}
