// Tests of GameLib's play rules: click dispatch, GenericAnimation keyframes and GameTimer expiry.
using System.Collections.Generic;
using GameLib;
using GameLib.Animation;
using GameLib.UI;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests.GameLib
{
    public class RulesTests
    {
        /// <summary>
        /// Test double whose hit test covers x from mLeft up to but not including mLeft + 100, so
        /// the buttons at 0 and 100 cover x 0 to 199 without overlap; every callback appends a tag
        /// with mLeft to the shared log so one string can check the order of events.
        /// </summary>
        private class Button : IClickableElem
        {
            public int mLeft, mClicks;
            public bool mOver;
            public List<string> mLog;
            public Button(int left, List<string> log) { mLeft = left; mLog = log; }
            public bool Enabled { get { return true; } }
            public bool isUnderMouse(MouseState mouse) { return mouse.X >= mLeft && mouse.X < mLeft + 100; }
            public void onMouseOver() { mLog.Add("over" + mLeft); }
            public void onMouseOut() { mLog.Add("out" + mLeft); }
            public void click() { mLog.Add("click" + mLeft); }
        }

        /// <summary>
        /// Builds a mouse state at y 10 with no scroll and only the left button varying, so
        /// successive updates differ only in x and press.
        /// </summary>
        private static MouseState mouse(int x, bool pressed)
        {
            ButtonState left = pressed ? ButtonState.Pressed : ButtonState.Released;
            return new MouseState(x, 10, 0, left, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
        }

        [Fact]
        public void clickGoesToTheElementUnderTheMouseOnlyAndOnceUntilAllowedAgain()
        {
            List<string> log = new List<string>();
            ClickableElemManager manager = new ClickableElemManager();
            manager.addClickableElem(new Button(0, log));
            manager.addClickableElem(new Button(100, log));
            manager.update(mouse(150, false), 0.1f);
            manager.update(mouse(150, true), 0.1f);     // press over the second button
            manager.update(mouse(50, false), 0.1f);
            manager.update(mouse(50, true), 0.1f);      // clicks stay off until the handler allows them
            // Re-enabling clicks fires nothing by itself; the next press is at x 250, outside both
            // buttons, so it only yields out0.
            manager.AllowClicks = true;
            manager.update(mouse(50, false), 0.1f);
            manager.update(mouse(250, true), 0.1f);     // press over no button
            // Trace: hovering at 150 gives over100 and the press clicks it; moving to 50 gives
            // out100 and over0; the press at 50 adds nothing; leaving for 250 gives out0.
            Assert.Equal("over100,click100,out100,over0,out0", string.Join(",", log));
        }

        [Fact]
        public void genericAnimationReachesEachValueAndCallsItsEndDelegateOnce()
        {
            List<float> values = new List<float>();
            int ends = 0;
            GenericAnimation animation = new GenericAnimation();
            animation.EndDelegate = delegate(float totalProgress) { ends++; Assert.Equal(1, totalProgress); };
            // Across this change and the four updates the test expects exactly five setter calls,
            // ending at the last keyframe 20, and no setter call once the animation has finished.
            animation.change(delegate(float v) { values.Add(v); }, 1, 1, 0, 10, 20);
            animation.update(0.5f);
            animation.update(1f);
            animation.update(1f);
            animation.update(1f);
            Assert.Equal(new List<float> { 0, 5, 10, 15, 20 }, values);
            Assert.Equal(1, ends);
            Assert.False(animation.isRunning());
        }

        [Fact]
        public void gameTimerCountsSecondsExpiresOnceAndAbortsSilently()
        {
            int expired = 0;
            // With a one-second limit, 0.6 seconds leaves the timer running, 1.2 seconds expires
            // it and fires the delegate, and the further 5 seconds must not fire it again.
            GameTimer timer = new GameTimer(1, delegate() { expired++; });
            timer.update(0.6f);
            Assert.False(timer.isExpired());
            timer.update(0.6f);
            timer.update(5f);
            Assert.True(timer.isExpired());
            Assert.Equal(1, expired);
            // Aborting after a restart marks the timer expired without calling the delegate, so
            // the count stays at 1 even after more time passes.
            timer.restart(1);
            timer.abort();
            timer.update(2f);
            Assert.True(timer.isExpired());
            Assert.Equal(1, expired);
        }
    }
}
