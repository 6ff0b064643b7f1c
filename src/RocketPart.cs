/*
 * Controls one rocket part's button, images and build animation, and reports its progress to
 * RocketManager. Intialize hides everything and sets the level-requirement text, and the manager
 * then shows the part as locked or as ready. A click runs BuildPartAnimation, which reports the
 * build start, awards XP, and plays an alpha-and-scale phase followed by a glow phase driven by
 * animation curves. It ends in BuildPart, which marks the part built and calls OnBuildPartOfShip.
 * On load the manager calls BuildPart directly, which skips the animation.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RocketPart : MonoBehaviour
{
    [SerializeField]
    Text m_buttonDescription;
    [SerializeField]
    Image m_buttonGlow;
    [SerializeField]
    Button m_rocketPartBuildButton;
    [SerializeField]
    Image m_rocketPartImage;
    [SerializeField]
    SpriteRenderer m_rocketPartOptionalImage;
    [SerializeField]
    Image m_rocketPartGlowImage;
    /// <summary>
    /// XP awarded once, when this part's build starts.
    /// </summary>
    [SerializeField]
    int m_experianceForBuild = 1;

    Color m_color;
    /// <summary>
    /// Set only in BuildPart. It guards PartReadyToBuild, OnBuildPartClicked and BuildPart.
    /// </summary>
    bool m_build;
    int m_rocketPartID;

    public AnimationCurve m_animAlphaCurve;
    public AnimationCurve m_animScaleCurve;
    public AnimationCurve m_animGlowCurve;

    public float m_buildAnimationUpscaleDownscaleTimeMultiplayer = 1f;
    public float m_buildAnimationGlowTimeMultiplayer = 1f;

    public void Intialize(int ID)
    {
        m_rocketPartID = ID;
        m_rocketPartBuildButton.gameObject.SetActive(false);
        m_rocketPartImage.gameObject.SetActive(false);
        if (m_rocketPartOptionalImage != null)
        {
            m_rocketPartOptionalImage.gameObject.SetActive(false);
        }
        m_rocketPartGlowImage.gameObject.SetActive(false);

        string toLoc = LocalizationSystem.m_Singleton.GetLocalizedString("LevelReq");
        // ID + 1 is the XP level that unlocks this part, because RocketManager maps level L to
        // part L - 1.
        toLoc = LocalizationSystem.m_Singleton.AddParamToText(toLoc, "%", (ID + 1).ToString());
        m_buttonDescription.text = toLoc;
    }

    //Visible andy interactable
    public void PartReadyToBuild()
    {
        if (!m_build)
        {
            m_rocketPartBuildButton.gameObject.SetActive(true);
            m_buttonGlow.gameObject.SetActive(true);
            m_buttonDescription.gameObject.SetActive(false);
            m_rocketPartBuildButton.interactable = true;
        }
    }

    //visible and no interactable
    public void PartVisibleNotReadyToBuidl()
    {
        m_rocketPartBuildButton.interactable = false;
        m_buttonDescription.gameObject.SetActive(true);
        m_rocketPartBuildButton.gameObject.SetActive(true);
        m_buttonGlow.gameObject.SetActive(false);
    }

    public void OnBuildPartClicked()
    {
        if (!m_build)
        {
            // Hiding the button at once blocks a second click, since m_build is set only when the
            // animation ends.
            m_rocketPartBuildButton.gameObject.SetActive(false);
            StartCoroutine(BuildPartAnimation());
        }
    }

    //Spawns the building of the part of a rocket
    IEnumerator BuildPartAnimation()
    {
        // This runs before the XP is added so that m_buildingInProgress is already set. If a
        // level-up reaches OnXPChanged, the part after the highest built one is still this part,
        // and it is not made ready again.
        RocketManager.Singleton.OnBuildPartOfShipStarted(m_rocketPartID);
        m_rocketPartBuildButton.gameObject.SetActive(false);

        BuildRocketManageResources();

        m_rocketPartImage.gameObject.SetActive(true);

        float timeOfStart = Time.time;
        float currTime = 0f;
        // The phase lasts as long as the time of the alpha curve's last key, divided by the
        // multiplier. A last key at 1.5 with a multiplier of 2 takes about 0.75 s.
        float totalAnimTime = m_animAlphaCurve.keys[m_animAlphaCurve.keys.Length - 1].time;
        while (currTime < totalAnimTime)
        {
            float timeDelta = Time.deltaTime;
            currTime += m_buildAnimationUpscaleDownscaleTimeMultiplayer * timeDelta;
            SetAplhaAndScaleForAnimation(currTime);
            yield return null;
        }
        // currTime usually overshoots the end, so the final values are set at exactly the curve's
        // end.
        SetAplhaAndScaleForAnimation(totalAnimTime);


        m_rocketPartGlowImage.gameObject.SetActive(true);

        timeOfStart = Time.time;
        currTime = 0;
        totalAnimTime = m_animGlowCurve.keys[m_animGlowCurve.keys.Length - 1].time;
        while (currTime < totalAnimTime)
        {
            float timeDelta = Time.deltaTime;
            currTime += m_buildAnimationGlowTimeMultiplayer * timeDelta;
            SetGlowForAnimation(currTime);
            yield return null;
        }

        m_rocketPartGlowImage.gameObject.SetActive(false);

        // Reports the build with onload false, which saves it and, for the last part, starts the
        // launch countdown.
        BuildPart();
    }

    //sets the alpha acording to the curve
    public void SetAplhaAndScaleForAnimation(float currTime)
    {
        m_color = m_rocketPartImage.color;
        m_color.a = m_animAlphaCurve.Evaluate(currTime);
        m_rocketPartImage.color = m_color;

        // The scale curve runs on the alpha curve's clock and is applied equally to all three
        // axes.
        m_rocketPartImage.transform.localScale = new Vector3(m_animScaleCurve.Evaluate(currTime), m_animScaleCurve.Evaluate(currTime), m_animScaleCurve.Evaluate(currTime));
    }

    //sets the glow according to the curve
    public void SetGlowForAnimation(float currTime)
    {
        m_color = m_rocketPartGlowImage.color;
        m_color.a = m_animGlowCurve.Evaluate(currTime);
        m_rocketPartGlowImage.color = m_color;
    }

    //Manages how many resources to give when the player builds a part
    private void BuildRocketManageResources()
    {
        // The XP is added in UpToLimt mode under the Rocket category. The visual then flies the
        // amount from this part's screen position to the XP collect point.
        ResourceManager.Singleton.AddResource(m_experianceForBuild, ResourceManager.ResourcesTypes.XP, ResourceSourceCategory.Rocket,
            ResourceSources.c_resourceSourceNameRocketConstruction, ResourceManager.AddMode.UpToLimt, true);
        ResourceManagerVisual.Singleton.VisualizeEarn(this.gameObject, ResourceManagerVisual.Singleton.GetTargetCollectPosition(ResourceManager.ResourcesTypes.XP), 
            ResourceManager.ResourcesTypes.XP, m_experianceForBuild, true);
    }

    //set the rocket part as build
    public void BuildPart(bool onload = false)
    {
        if (!m_build)
        {
            m_rocketPartBuildButton.gameObject.SetActive(false);
            m_buttonDescription.gameObject.SetActive(false);
            m_rocketPartImage.gameObject.SetActive(true);
            if (m_rocketPartOptionalImage != null)
            {
                m_rocketPartOptionalImage.gameObject.SetActive(true);
            }
            m_build = true;
            RocketManager.Singleton.OnBuildPartOfShip(m_rocketPartID, onload);
        }
    }
}
