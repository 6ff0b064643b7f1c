/*
 * Base window that works with UIManager's stack. OpenWindow shows the object, marks it opened and
 * pushes it, and CloseWindow pops it, hides it and moves it off screen. The active flag is set by
 * UIManager to mark the top window and is cleared on close.
 */
using UnityEngine;

public class UIWindow : MonoBehaviour
{
    protected bool m_windowIsActive = false;
    protected bool m_windowIsOpened = false;

    public virtual void Start()
    {
        if (!m_windowIsOpened)
        {
            // A window opened before its first Start stays visible, and any other window starts
            // hidden.
            this.gameObject.SetActive(false);
        }
    }

    protected virtual void Update()
    {
    }

    public void SetWindowToActive()
    {
        m_windowIsActive = true;
    }

    public void SetWindowToInactive()
    {
        m_windowIsActive = false;
    }

    public bool IsWindowActive()
    {
        return m_windowIsActive;
    }

    public bool IsWindowOpened()
    {
        return m_windowIsOpened;
    }

    public virtual void OpenWindow()
    {
        gameObject.SetActive(true);
        m_windowIsOpened = true;

        gameObject.transform.localPosition = Vector3.zero;

        if (UIManager.Singleton != null)
        {
            int windowLayer = UIManager.Singleton.PushWindowObject(this);
            // Each stack level moves the window 2 units further along negative z: level 0 sits at
            // z 0 and level 3 at z -6.
            gameObject.transform.localPosition = new Vector3(0, 0, -windowLayer * 2);
        }
    }

    public virtual void OpenWindowWithAnim()
    {
        // Unlike OpenWindow, this does not push onto UIManager's stack or reposition the window.
        this.gameObject.SetActive(true);
        m_windowIsOpened = true;
    }

    public virtual void OnCloseClicked()
    {
        CloseWindow();
    }

    protected void CloseWindow()
    {
        if (UIManager.Singleton != null)
        {
            UIManager.Singleton.PopWindowObject(this);
        }
        this.gameObject.SetActive(false);
        m_windowIsOpened = false;
        m_windowIsActive = false;

        gameObject.transform.localPosition = new Vector3(-1000, -1000, 0);
    }
}
