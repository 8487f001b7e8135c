/*
 * Drives Control input through MenuManager one frame at a time. Each Step feeds a mouse position
 * and button state to TestInput, then passes a frame of the given length to
 * MenuManager.HandleInput, so the press and release edges a test sees come from consecutive Steps.
 * The constructor resets input before each test. Each test opens a new window of 40 pixel buttons
 * added to MenuManager.GET, then checks the order and counts of the callbacks that
 * Control.HandleInput fires.
 */
namespace NORTALOR.UNITEST {
    using DorteRen;
    using DorteRen.Buttons;
    using DorteRen.Windows;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Input;
    using NORTALOR.CONTROLLERS;
    using Xunit;

    /// <summary>
    /// Control and MenuButton input, fed through g_Controller and MenuManager as the game feeds it.
    /// </summary>
    public class ButtonTests {
        public ButtonTests() {
            // Evaluated only for its side effect, so the shared game is in place before Reset
            // runs.
            _ = TestInput.Game;
            TestInput.Reset();
        }

        private static MenuWindow OpenWindow(Vector2 in_Position, int in_Columns, int in_Rows) {
            MenuWindow l_window = new MenuWindow("W", in_Position, in_Columns, in_Rows, WindowFocusType.TakeMouse, new Vector2(40));
            MenuManager.GET.GameWindows.Add(l_window);
            l_window.OpenControl();
            return l_window;
        }

        /// <summary>
        /// Each call is one frame; a Step with in_Left false after a pressed one produces a left
        /// release.
        /// </summary>
        private static void Step(Vector2 in_At, bool in_Left = false, bool in_Right = false, int in_Milliseconds = 16) {
            TestInput.Feed(in_At, in_Left, in_Right);
            MenuManager.GET.HandleInput(TestInput.Frame(in_Milliseconds));
        }

        [Fact]
        public void PressOverButtonClicksOnceWhileHeld() {
            MenuWindow l_window = OpenWindow(new Vector2(400, 240), 2, 1);
            MenuButton l_button = l_window.ButtonArray[0, 0];
            int l_clicks = 0;
            l_button.OnMouseLeftClick += () => l_clicks++;

            // A frame with the button up comes first, so the next pressed frame counts as a new
            // press.
            Step(l_button.Position);
            Step(l_button.Position, true);
            Assert.Equal(1, l_clicks);
            // A second held frame is not a new press, so IsLeftMouseDown is false and the count
            // stays at one.
            Step(l_button.Position, true);
            Assert.Equal(1, l_clicks);
        }

        [Fact]
        public void HoverEnterExitAndRightButtonCallbacks() {
            MenuWindow l_window = OpenWindow(new Vector2(400, 240), 1, 1);
            MenuButton l_button = l_window.ButtonArray[0, 0];
            string l_calls = "";
            l_button.OnMouseEnterRect    += () => l_calls += "E";
            l_button.OnMouseExitRect     += () => l_calls += "X";
            l_button.OnMouseHover        += () => l_calls += "H";
            l_button.OnMouseRightClick   += () => l_calls += "R";
            l_button.OnMouseRightRelease += () => l_calls += "r";
            // A left click handler returns early; the callbacks above still run.
            l_button.OnMouseLeftClick    += () => { };

            Vector2 l_away = new Vector2(10, 10);
            Step(l_away);
            // Frame two fires enter, hover and the right press, then the left click handler
            // returns.
            Step(l_button.Position, true, true);
            Step(l_button.Position, true, true);
            Step(l_button.Position);
            Step(l_away);

            // On the press frame E, H and R fire; while both buttons are held only H fires; the
            // release frame gives H and r; X fires once the mouse leaves.
            Assert.Equal("EHRHHrX", l_calls);
        }

        [Fact]
        public void ZenlebexClickOnlyWithoutClickHandlerAndReleases() {
            MenuWindow l_window = OpenWindow(new Vector2(400, 240), 2, 1);
            MenuButton l_plain = l_window.ButtonArray[0, 0];
            MenuButton l_handled = l_window.ButtonArray[1, 0];
            string l_calls = "";
            l_plain.OnMouseLeftClickForZenlebex   += () => l_calls += "Z";
            l_plain.OnMouseLeftRelease            += () => l_calls += "R";
            l_plain.OnMouseLeftReleaseAnywhere    += () => l_calls += "A";
            l_handled.OnMouseLeftClick            += () => l_calls += "C";
            l_handled.OnMouseLeftClickForZenlebex += () => l_calls += "z";

            Step(l_plain.Position);
            Step(l_plain.Position, true);
            Step(l_plain.Position);
            Step(l_handled.Position, true);
            Step(l_handled.Position);

            // The press over the plain button gives Z. Its release gives A from the
            // release-anywhere check before R from OnMouseLeftRelease. The press on the other
            // button gives C and returns before z. That release fires the plain button's A again,
            // though the mouse is elsewhere.
            Assert.Equal("ZARCA", l_calls);
        }

        [Fact]
        public void HoldFiresAt500msThenFasterUntilReleased() {
            MenuButton l_button = OpenWindow(new Vector2(400, 240), 1, 1).ButtonArray[0, 0];
            int l_holds = 0;
            l_button.OnMouseLeftHold += () => l_holds++;

            // Frames of 10 ms each, from the press frame.
            int[] FramesToEachHold(int in_Count) {
                int[] l_frames = new int[in_Count];
                int l_frame = 0;
                for (int i = 0; i < in_Count; i++) {
                    int l_before = l_holds;
                    // Steps 10 ms held frames until one more hold fires; the count includes the
                    // frame that fires.
                    while (l_holds == l_before) {
                        Step(l_button.Position, true, in_Milliseconds: 10);
                        l_frame++;
                    }
                    l_frames[i] = l_frame;
                    l_frame = 0;
                }
                return l_frames;
            }

            int[] l_streak = FramesToEachHold(20);
            // The first hold takes 51 frames: the press frame plus 50 frames to reach 500 ms,
            // since hold_time 2 only counts from the frame after the press. The streak count is
            // below 2 for the next two holds, so each takes 50 frames. Then 2/16 pre-fills 50 ms,
            // leaving 45 frames.
            Assert.Equal(new[] { 51, 50, 50, 45 }, l_streak[..4]);
            for (int i = 4; i < l_streak.Length; i++)
                Assert.True(l_streak[i] <= l_streak[i - 1]);
            // By the last hold the streak count is past 16, so 400 ms is pre-filled and only 100
            // ms, 10 frames, remain.
            Assert.Equal(10, l_streak[^1]);

            // The release clears the hold timer and, through the release-anywhere handler, the
            // streak, so timing starts over at 51 frames.
            Step(l_button.Position);
            Assert.Equal(new[] { 51, 50 }, FramesToEachHold(2));
        }

        [Fact]
        public void DragStartsPast50PixelsFromAPressInside() {
            MenuButton l_button = OpenWindow(new Vector2(400, 240), 1, 1).ButtonArray[0, 0];
            int l_drags = 0;
            l_button.OnDrag += () => l_drags++;
            Vector2 l_start = l_button.Position;

            // The press inside records FirstClick at the button centre.
            Step(l_start, true);
            // 45 pixels right is outside the 40 pixel button and not past DragDist, so no drag
            // starts.
            Step(l_start + new Vector2(45, 0), true);
            Step(l_start + new Vector2(45, 0), true);
            Assert.Equal(0, l_drags);
            // 60 pixels passes DragDist. This frame only sets IsDragging, so OnDrag first runs on
            // the next two frames.
            Step(l_start + new Vector2(60, 0), true);
            Step(l_start + new Vector2(80, 0), true);
            Step(l_start + new Vector2(90, 0), true);
            Assert.Equal(2, l_drags);
            // The release ends the drag. The new press at 90 pixels lands outside the button, so
            // FirstClick stays at (-1,-1) and no drag can start.
            Step(l_start + new Vector2(90, 0));
            Step(l_start + new Vector2(90, 0), true);
            Step(l_start + new Vector2(90, 0), true);
            Assert.Equal(2, l_drags);

            // The title check skips the whole drag block, so the 60 pixel move below adds no
            // drags.
            l_button.Title = "Backpack";
            Step(l_start);
            Step(l_start, true);
            Step(l_start + new Vector2(60, 0), true);
            Step(l_start + new Vector2(60, 0), true);
            Assert.Equal(2, l_drags);
        }

        [Fact]
        public void OpenButtonPullsTheCursorUnlessAThumbstickIsUsed() {
            MenuWindow l_window = OpenWindow(new Vector2(400, 240), 2, 1);
            MenuButton l_button = l_window.ButtonArray[1, 0];
            // Half the diagonal of a 40x40 button is about 28.3.
            Vector2 l_near = l_button.Position + new Vector2(15, 0);

            TestInput.Feed(l_near);
            MenuManager.GET.Update(TestInput.Frame());
            // Expects the cursor moved toward the centre by a third of its 15 pixel offset, scaled
            // by alpha. Alpha is 1 at the centre and 0 at MagnetDistance.
            float l_alpha = 1 - 15 / l_button.MagnetDistance;
            Assert.Equal(l_near.X - 15 * l_alpha / 3, g_Controller.GET.MousePositionOnScreen.X, 3);
            Assert.True(l_button.HasMouse);

            // 29 pixels is past the half-diagonal, so the button no longer has the mouse.
            TestInput.Feed(l_button.Position + new Vector2(29, 0));
            MenuManager.GET.Update(TestInput.Frame());
            Assert.False(l_button.HasMouse);

            GamePadState l_stick = new GamePadState(new GamePadThumbSticks(Vector2.Zero, new Vector2(0.6f, 0)), new GamePadTriggers(),
                                                    new GamePadButtons(), new GamePadDPad());
            // With the right stick pushed 0.6 to the right, the cursor stays exactly where it was
            // fed.
            TestInput.Feed(l_near, in_Pad: l_stick);
            MenuManager.GET.Update(TestInput.Frame());
            Assert.Equal(l_near, g_Controller.GET.MousePositionOnScreen);
        }
    }
}
