/*
 * Hold-to-solve input for a rabbit problem. A press that barely moves starts filling a circular
 * loader and hides the problem's alert. Dragging past the limit or releasing stops the fill,
 * clears the loader and shows the alert again. A full loader calls the problem's ProblemSolved.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TouchHold : IClickableObject
{
    [SerializeField]
    private RabbitProblem m_problem;

    [SerializeField, Header("Load image")]
    private Image m_loaderImage;
    [SerializeField]
    private Image m_loaderImageBack;
    private float m_fillSpeed = 3f;

    public void SetFillSpeed(float speed)
    {
        m_fillSpeed = speed;
    }

    public override bool HandleMouseDown(TDClickManager.CTouch touch_info)
    {
        if (IsThisAClick(touch_info))
        {
            StartCoroutine(FillCircleLoader());
            m_problem.m_problemAlertImage.gameObject.SetActive(false);

            return true;
        }

        return false;
    }

    public override bool HandleMouseDrag(TDClickManager.CTouch touch_info)
    {
        // Once the finger travels too far, the hold no longer counts, and the fill is cancelled.
        if (!IsThisAClick(touch_info))
        {
            StopAllCoroutines();
            SetUntouchedVisual();
        }

        return base.HandleMouseDrag(touch_info);
    }

    public override bool HandleMouseUp(TDClickManager.CTouch touch_info)
    {
        StopAllCoroutines();
        SetUntouchedVisual();

        return m_EatMouseEvents;
    }

    private bool IsThisAClick(TDClickManager.CTouch touch_info){
        // Movement under 4% of screen height counts as a click; for example, on a 1080 px screen
        // that is 43.2 px.
        return touch_info.total_movement < (Screen.height * 0.04f);
    }

    private void SetUntouchedVisual()
    {
        m_loaderImage.fillAmount = 0;
        m_loaderImageBack.fillAmount = 0;
        m_problem.m_problemAlertImage.gameObject.SetActive(true);
    }

    private IEnumerator FillCircleLoader()
    {
        float fillPercent = 0;

        while (m_loaderImage.fillAmount < 1)
        {
            // The step grows every frame and is added cumulatively, so filling speeds up. With
            // speed 3 at 60 fps each frame adds about 0.00056 to the step, so the loader is full
            // after about 60 frames, around one second.
            fillPercent += Time.deltaTime * (1 / (m_fillSpeed * 10));

            m_loaderImageBack.fillAmount += fillPercent;
            m_loaderImage.fillAmount += fillPercent;

            yield return null;
        }

        Solve();

        yield return null;
    }

    private void Solve(){
        m_problem.ProblemSolved();
    }
}
