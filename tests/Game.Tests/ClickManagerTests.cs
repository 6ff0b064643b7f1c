/*
 * Checks how the click manager routes input inside a World: a tap goes to the clickable nearest
 * the camera under the finger, an object set unclickable is skipped by taps and drags, and Escape
 * goes only to the back listener on top. Clickable and BackCounter only count the calls they
 * receive. Each assert compares those counts after World.Run steps.
 */
using UnityEngine;
using Xunit;

public class ClickManagerTests
{
    /// <summary>
    /// Counts each kind of mouse call and returns true from each one; the tests read only the
    /// counts.
    /// </summary>
    class Clickable : IClickableObject
    {
        public int m_downs, m_drags, m_ups;

        public override bool HandleMouseDown(TDClickManager.CTouch touch_info) { ++m_downs; return true; }
        public override bool HandleMouseDrag(TDClickManager.CTouch touch_info) { ++m_drags; return true; }
        public override bool HandleMouseUp(TDClickManager.CTouch touch_info) { ++m_ups; return true; }
    }

    class BackCounter : TDClickManager.BackListner
    {
        public int m_backs;
        public void OnBackClicked() { ++m_backs; }
    }

    /// <summary>
    /// The GameObject's name is what world.Run commands such as "tap Behind" refer to.
    /// </summary>
    static Clickable Make(string name, Vector3 pos)
    {
        GameObject go = new GameObject(name);
        go.transform.position = pos;
        return go.AddComponent<Clickable>();
    }

    [Fact]
    public void TapAndDragReachTheNearestClickableUnderTheFinger()
    {
        using (World world = new World())
        {
            // A camera at z -10 looks toward +z, so Front at z 0 is nearer than Behind at z 5,
            // which sits at nearly the same screen point; Aside at x 3 is well off to the side.
            new GameObject("Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
            Clickable front = Make("Front", new Vector3(0, 0, 0));
            Clickable behind = Make("Behind", new Vector3(0.2f, 0, 5));
            Clickable aside = Make("Aside", new Vector3(3, 0, 0));

            // A tap at Behind's screen point hits Front first because Front is closer, so only
            // Front gets the down and the up.
            world.Run("tap Behind");
            Assert.Equal(1, front.m_downs);
            Assert.Equal(1, front.m_ups);
            Assert.Equal(0, behind.m_downs + aside.m_downs);

            // With Front unclickable, the same tap falls through to Behind.
            front.SetClickable(false);
            world.Run("tap Behind", "drag Aside 300 0");
            Assert.Equal(1, behind.m_downs);
            Assert.Equal(1, aside.m_downs);
            // This World's 300-pixel drag command produces five drag calls; afterwards no touch
            // may be left active.
            Assert.Equal(5, aside.m_drags);
            Assert.Equal(1, aside.m_ups);
            Assert.Equal(0, TDClickManager.m_Singleton.NumActiveTouches);
            world.NoErrors();
        }
    }

    [Fact]
    public void BackReachesTheTopListener()
    {
        using (World world = new World())
        {
            // The last listener set to top receives Escape.
            BackCounter under = new BackCounter(), top = new BackCounter();
            TDClickManager.m_Singleton.SetBackButtonLisnerToTopIfNotOnTop(under);
            TDClickManager.m_Singleton.SetBackButtonLisnerToTopIfNotOnTop(top);

            world.Run("key Escape");
            Assert.Equal(0, under.m_backs);
            Assert.Equal(1, top.m_backs);

            // Calling this again for under moves it above top, because it was not on top.
            TDClickManager.m_Singleton.SetBackButtonLisnerToTopIfNotOnTop(under);
            world.Run("key Escape");
            Assert.Equal(1, under.m_backs);

            // Once under is removed, top receives Escape again, so its count reaches 2.
            TDClickManager.m_Singleton.RemoveBackButtonListnerFromTop(under);
            world.Run("key Escape");
            Assert.Equal(2, top.m_backs);
            world.NoErrors();
        }
    }
}
