namespace NORTALOR.UNITEST {
    using DorteRen;
    using DorteRen.Buttons;
    using DorteRen.Windows;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Xunit;

    /// <summary>
    /// Control and MenuButton input, fed through g_Controller and MenuManager as the game feeds it.
    /// </summary>
    public class ButtonTests {
        public ButtonTests() {
            _ = TestInput.Game;
            TestInput.Reset();
        }

        private static MenuWindow OpenWindow(Vector2 in_Position, int in_Columns, int in_Rows) {
            MenuWindow l_window = new MenuWindow("W", in_Position, in_Columns, in_Rows, WindowFocusType.TakeMouse, new Vector2(40));
            MenuManager.GET.GameWindows.Add(l_window);
            l_window.OpenControl();
            return l_window;
        }

        private static void Step(Vector2 in_At, bool in_Left = false, int in_Milliseconds = 16) {
            TestInput.Feed(in_At, in_Left);
            MenuManager.GET.HandleInput(TestInput.Frame(in_Milliseconds));
        }

        [Fact]
        public void PressOverButtonClicksOnceWhileHeld() {
            MenuWindow l_window = OpenWindow(new Vector2(400, 240), 2, 1);
            MenuButton l_button = l_window.ButtonArray[0, 0];
            int l_clicks = 0;
            l_button.OnMouseLeftClick += () => l_clicks++;

            Step(l_button.Position);
            Step(l_button.Position, true);
            Assert.Equal(1, l_clicks);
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
            TestInput.Feed(l_away);
            MenuManager.GET.HandleInput(TestInput.Frame());
            TestInput.Feed(l_button.Position, true, true);
            MenuManager.GET.HandleInput(TestInput.Frame());
            TestInput.Feed(l_button.Position, true, true);
            MenuManager.GET.HandleInput(TestInput.Frame());
            TestInput.Feed(l_button.Position);
            MenuManager.GET.HandleInput(TestInput.Frame());
            TestInput.Feed(l_away);
            MenuManager.GET.HandleInput(TestInput.Frame());

            Assert.Equal("EHRHHrX", l_calls);
        }
    }
}
