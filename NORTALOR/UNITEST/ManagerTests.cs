/*
 * Tests MenuManager.GET with 2 by 1 windows of 40 pixel buttons centred at x 400 and added to
 * GameWindows. It checks layout anchors, how each focus type affects the focus flags and the close
 * and open queries, mouse hit tests, and the top and bottom window positions. The constructor
 * resets input before each test and keeps the singleton in Manager.
 */
namespace NORTALOR.UNITEST {
    using DorteRen;
    using DorteRen.Windows;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using NORTALOR.CONTROLLERS;
    using Xunit;

    /// <summary>
    /// MenuManager over windows of each focus type, on an 800x480 back buffer.
    /// </summary>
    public class ManagerTests {
        private readonly MenuManager Manager;

        public ManagerTests() {
            _ = TestInput.Game;
            TestInput.Reset();
            Manager = MenuManager.GET;
        }

        /// <summary>
        /// in_Open decides whether the window opens at once; several tests depend on closed windows
        /// still being listed.
        /// </summary>
        private MenuWindow AddWindow(WindowFocusType in_FocusType, float in_Y, bool in_Open) {
            MenuWindow l_window = new MenuWindow("W", new Vector2(400, in_Y), 2, 1, in_FocusType, new Vector2(40));
            Manager.GameWindows.Add(l_window);
            if (in_Open)
                l_window.OpenControl();
            return l_window;
        }

        [Fact]
        public void LoadContentSizesAndAnchorsAndTweakMovesNonPassiveWindows() {
            // The left and right windows share a size and sit symmetrically about x 400 (244.5 +
            // 555.5 = 800), all at y 264.
            Manager.LoadContent(false);
            Assert.Equal(new Vector2(311, 257.5f), Manager.LeftWindowSize);
            Assert.Equal(Manager.LeftWindowSize, Manager.RightWindowSize);
            Assert.Equal(368.35f, Manager.CenterWindowSize.X, 3);
            Assert.Equal(266.4f, Manager.CenterWindowSize.Y, 3);
            Assert.Equal(new Vector2(244.5f, 264), Manager.LeftSideWindowPosition);
            Assert.Equal(new Vector2(555.5f, 264), Manager.RightSideWindowPosition);
            Assert.Equal(new Vector2(400, 264), Manager.CenterWindowPosition);

            MenuWindow l_taking = AddWindow(WindowFocusType.TakeMouse, 100, false);
            MenuWindow l_passive = AddWindow(WindowFocusType.Passive, 100, false);
            // Tweaking up lifts the anchors by 48 to y 216. The TakeMouse window moves to the
            // centre anchor, while the passive one keeps y 100.
            Manager.TweakWindowsUp(true);
            Assert.Equal(216, Manager.CenterWindowPosition.Y);
            Assert.Equal(216, Manager.LeftSideWindowPosition.Y);
            Assert.Equal(new Vector2(400, 216), l_taking.Position);
            Assert.Equal(new Vector2(400, 100), l_passive.Position);
        }

        [Fact]
        public void FocusFlagsClosingAndOpenQueriesGoByFocusType() {
            MenuWindow l_taking = AddWindow(WindowFocusType.TakeMouse, 100, true);
            MenuWindow l_pausing = AddWindow(WindowFocusType.PauseGame, 200, true);
            MenuWindow l_passive = AddWindow(WindowFocusType.Passive, 300, true);

            // Update sets the focus flags from the windows that are open.
            Manager.Update(TestInput.Frame());
            Assert.True(Manager.GetWindowMouseFocus);
            Assert.True(Manager.GetWindowGameFocus);
            // Judged by which windows each call affects, the three flags read passive, take-mouse,
            // pause-game.
            Assert.True(Manager.AnyWindowHasOpen(false, true, false));

            // Closing only take-mouse windows leaves the pausing window open, which keeps game
            // focus but not mouse focus.
            Manager.CloseAllWindows(false, true, false);
            Assert.False(l_taking.GetIsOpen);
            Assert.True(l_pausing.GetIsOpen);
            Assert.False(Manager.AnyWindowHasOpen(false, true, false));
            Manager.Update(TestInput.Frame());
            Assert.False(Manager.GetWindowMouseFocus);
            Assert.True(Manager.GetWindowGameFocus);

            // With only the passive window left open, both flags clear, yet a query for passive
            // windows still finds it.
            Manager.CloseAllWindows(false, false, true);
            Manager.Update(TestInput.Frame());
            Assert.False(Manager.GetWindowGameFocus);
            Assert.False(Manager.GetWindowMouseFocus);
            Assert.True(Manager.AnyWindowHasOpen(true, false, false));
            Assert.False(Manager.AnyWindowHasOpen(false, true, true));

            Manager.CloseAllWindows(true, false, false);
            Assert.False(l_passive.GetIsOpen);
        }

        [Fact]
        public void MouseWithinWindowsAndButtonsCountsOnlyOpenWindows() {
            MenuWindow l_open = AddWindow(WindowFocusType.TakeMouse, 100, true);
            MenuWindow l_closed = AddWindow(WindowFocusType.TakeMouse, 300, false);
            bool[] Within(Vector2 in_At) {
                TestInput.Feed(in_At);
                Manager.HandleInput(TestInput.Frame());
                // Within runs a frame at the point before asking, so both hit tests see the new
                // position.
                return new[] { Manager.IsMouseWithinAnyWindow(), Manager.IsMouseWithinAnyButtonOnAnyWindow() };
            }

            // The open window spans x 348 to 452 and its first button x 356 to 396, so x 350 lies
            // only in the margin.
            Assert.Equal(new[] { true, true }, Within(l_open.ButtonArray[0, 0].Position));
            // The window's margin, beside the first button.
            Assert.Equal(new[] { true, false }, Within(new Vector2(350, 100)));
            // The closed window's button reports no hit for either query.
            Assert.Equal(new[] { false, false }, Within(l_closed.ButtonArray[0, 0].Position));
        }

        [Fact]
        public void HighestAndLowestWindowPositions() {
            Assert.Equal(new Vector2(0, int.MaxValue), Manager.GetHighestWindowPosition());
            Assert.Equal(new Vector2(0, -int.MaxValue), Manager.GetlowestWindowPosition());
            AddWindow(WindowFocusType.Passive, 200, false);
            AddWindow(WindowFocusType.Passive, 50, false);
            AddWindow(WindowFocusType.Passive, 300, false);

            // Highest means the smallest y and lowest the largest y; closed windows count too.
            Assert.Equal(new Vector2(400, 50), Manager.GetHighestWindowPosition());
            Assert.Equal(new Vector2(400, 300), Manager.GetlowestWindowPosition());
        }
    }
}
