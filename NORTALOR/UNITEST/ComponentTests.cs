/*
 * Checks MenuWindow geometry, opening and closing, D-pad cursor steps and layered rendering, plus
 * Control open timing and FillBar drawing, using the numbers each class computes. Windows here use
 * 40 pixel buttons with an 8 pixel margin around and between them, so a 2 by 1 grid fits in 104 by
 * 56. Most tests call HandleInput, Update or the render methods directly. The D-pad test goes
 * through MenuManager, and the FillBar test draws into a render target and reads the pixels back.
 */
namespace NORTALOR.UNITEST {
    using System;
    using DorteRen;
    using DorteRen.Buttons;
    using DorteRen.Windows;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using NORTALOR.CONTROLLERS;
    using NORTALOR.RENDERING_2D;
    using Xunit;

    /// <summary>
    /// MenuWindow layout, opening, D-pad and render layers, and the FillBar; ButtonMargin is the
    /// game's 8.
    /// </summary>
    public class ComponentTests {
        public ComponentTests() {
            _ = TestInput.Game;
            TestInput.Reset();
        }

        private static MenuWindow GridWindow() {
            return new MenuWindow("W", new Vector2(400, 240), 2, 1, WindowFocusType.TakeMouse, new Vector2(40));
        }

        [Fact]
        public void WindowLaysOutItsGridMovesAndRepositions() {
            MenuWindow l_fit = GridWindow();
            // Width 2*40 + 3*8 = 104 and height 40 + 2*8 = 56, centred on (400,240), give the
            // top-left corner (348,212).
            Assert.Equal(new Rectangle(348, 212, 104, 56), l_fit.GetDestRect);
            // The first button centre is 348 + 8 + 20 = 376; the second is one button plus one
            // margin, 48, further right.
            Assert.Equal(new Vector2(376, 240), l_fit.ButtonArray[0, 0].Position);
            Assert.Equal(new Vector2(424, 240), l_fit.ButtonArray[1, 0].Position);

            // Move shifts the window and its buttons together. The first button's rectangle is its
            // new centre (386,235) less half of 40.
            l_fit.Move(new Vector2(10, -5));
            Assert.Equal(new Rectangle(358, 207, 104, 56), l_fit.GetDestRect);
            Assert.Equal(new Rectangle(366, 215, 40, 40), l_fit.ButtonArray[0, 0].GetDestRect);

            // A given size replaces the fitted one: 200 by 100 centred on (400,240) starts at
            // (300,190).
            MenuWindow l_sized = new MenuWindow("W", new Vector2(400, 240), new Vector2(200, 100), 2, 1, WindowFocusType.TakeMouse,
                                                new Vector2(40));
            Assert.Equal(new Rectangle(300, 190, 200, 100), l_sized.GetDestRect);
            Assert.Equal(new Vector2(380, 244), l_sized.ButtonArray[0, 0].Position);
            Assert.Equal(new Vector2(428, 244), l_sized.ButtonArray[1, 0].Position);

            // After RecenterElements the first button sits at (-20,+4) from the centre, the same
            // offset as in the sized window, not the (-24,0) the constructor gave; the 104 by 56
            // size is kept.
            l_fit.Position = new Vector2(500, 300);
            l_fit.RecenterElements();
            Assert.Equal(new Vector2(480, 304), l_fit.ButtonArray[0, 0].Position);
            Assert.Equal(new Rectangle(448, 272, 104, 56), l_fit.GetDestRect);

            // Reposition reads the new back buffer size; the button keeps its (-20,+4) offset from
            // the new position.
            g_EngineSettings.GET.BB_Width  = 1920;
            g_EngineSettings.GET.BB_Height = 1080;
            l_fit.Reposition();
            Assert.Equal(new Vector2(516, 447), l_fit.Position);
            Assert.Equal(new Vector2(496, 451), l_fit.ButtonArray[0, 0].Position);
        }

        [Fact]
        public void OpeningOpensButtonsAndCentresTheCursor() {
            MenuWindow l_window = GridWindow();
            string l_calls = "";
            l_window.DoOnOpen  += () => l_calls += "O";
            l_window.DoOnClose += () => l_calls += "C";
            // The cursor starts away from the window's centre, so the assertion below shows that
            // opening moved it.
            g_Controller.GET.MousePositionOnScreen = new Vector2(5, 5);

            // Opening also opens the buttons and puts the cursor on the window centre.
            l_window.OpenControl();
            Assert.True(l_window.GetIsOpen);
            Assert.True(l_window.ButtonArray[1, 0].GetIsOpen);
            Assert.Equal(new Vector2(400, 240), g_Controller.GET.MousePositionOnScreen);

            // Each open or close goes through SetIsOpen and runs DoOnOpen or DoOnClose, so open,
            // toggle, toggle, close logs OCOC.
            l_window.ToggleOpenOrClosed();
            Assert.False(l_window.ButtonArray[1, 0].GetIsOpen);
            l_window.ToggleOpenOrClosed();
            l_window.CloseControl();
            Assert.False(l_window.GetIsOpen);
            Assert.Equal("OCOC", l_calls);
        }

        [Fact]
        public void OnOpenAndOnCloseAreTestedInHandleInput() {
            MenuButton l_control = new MenuButton(new Vector2(100, 100), new Vector2(40));
            bool l_wantOpen = false, l_wantClose = false;
            string l_calls = "";
            l_control.OnOpen    = () => l_wantOpen;
            l_control.OnClose   = () => l_wantClose;
            l_control.DoOnOpen  += () => l_calls += "O";
            l_control.DoOnClose += () => l_calls += "C";
            TestInput.Feed(Vector2.Zero);

            // OnOpen opens by setting IsOpen directly, so DoOnOpen does not run and the log stays
            // empty.
            l_wantOpen = true;
            l_control.HandleInput(TestInput.Frame());
            Assert.True(l_control.GetIsOpen);
            Assert.Equal("", l_calls);

            // Closed this frame: OnOpen does not reopen it in the same frame.
            l_wantClose = true;
            // OnClose closes through SetIsOpen, logging C. OnOpen still returns true, but
            // wasClosed keeps the control shut this frame.
            l_control.HandleInput(TestInput.Frame());
            Assert.False(l_control.GetIsOpen);
            Assert.Equal("C", l_calls);
        }

        [Fact]
        public void OpenTimeAndOnControlUpdateRunOnlyWhileOpen() {
            MenuButton l_control = new MenuButton(new Vector2(100, 100), new Vector2(40));
            int l_updates = 0;
            l_control.OnControlUpdate += in_GameTime => l_updates++;

            // While closed, Update keeps OpenTime at zero and skips OnControlUpdate.
            l_control.Update(TestInput.Frame(250));
            Assert.Equal(0, l_updates);
            l_control.OpenControl();
            l_control.Update(TestInput.Frame(250));
            l_control.Update(TestInput.Frame(250));
            // Two 250 ms frames while open give 0.5 seconds and two updates.
            Assert.Equal(0.5f, l_control.GetOpenTime, 3);
            Assert.Equal(2, l_updates);
            l_control.CloseControl();
            // Closing means the next Update sets OpenTime back to zero without calling
            // OnControlUpdate.
            l_control.Update(TestInput.Frame(250));
            Assert.Equal(0f, l_control.GetOpenTime);
            Assert.Equal(2, l_updates);
        }

        [Fact]
        public void DPadStepsStopAtTheGridEdgesAndDoubleToAWindowBelow() {
            MenuWindow l_window = new MenuWindow("W", new Vector2(400, 200), 3, 2, WindowFocusType.TakeMouse, new Vector2(40));
            MenuManager.GET.GameWindows.Add(l_window);
            l_window.OpenControl();
            // The step is 0.9 of a 40 pixel button.
            Vector2 Press(Vector2 in_At, Buttons in_Button) {
                // Press runs one Update with the cursor at in_At and no pad input, then one
                // HandleInput with the pad button down. It returns how far the cursor ended up
                // from the fed mouse position. The final Feed clears the pad button for the next
                // call.
                GamePadState l_pad = new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, in_Button);
                TestInput.Feed(in_At);
                g_Controller.GET.MousePositionOnScreen = in_At;
                MenuManager.GET.Update(TestInput.Frame());
                TestInput.Feed(in_At, in_Pad: l_pad);
                MenuManager.GET.HandleInput(TestInput.Frame());
                Vector2 l_moved = g_Controller.GET.MousePositionOnScreen - g_Controller.GET.MouseStates[0].GetPosition();
                TestInput.Feed(in_At);
                return l_moved;
            }

            Vector2 l_topLeft = l_window.ButtonArray[0, 0].Position;
            Vector2 l_bottomRight = l_window.ButtonArray[2, 1].Position;
            // From the top-left button, left and up leave the grid, so the cursor stays put; right
            // and down each step 36.
            Assert.Equal(Vector2.Zero, Press(l_topLeft, Buttons.DPadLeft));
            Assert.Equal(Vector2.Zero, Press(l_topLeft, Buttons.DPadUp));
            Assert.Equal(new Vector2(36, 0), Press(l_topLeft, Buttons.DPadRight));
            Assert.Equal(new Vector2(0, 36), Press(l_topLeft, Buttons.DPadDown));
            Assert.Equal(Vector2.Zero, Press(l_bottomRight, Buttons.DPadRight));
            Assert.Equal(Vector2.Zero, Press(l_bottomRight, Buttons.DPadDown));

            // With this window below, down from the bottom row steps twice, 72 pixels, though this
            // window is never opened.
            MenuManager.GET.GameWindows.Add(new MenuWindow("Below", new Vector2(400, 400), 1, 1, WindowFocusType.Passive, new Vector2(40)));
            Assert.Equal(new Vector2(0, 72), Press(l_bottomRight, Buttons.DPadDown));

            MenuWindow l_column = new MenuWindow("Column", new Vector2(650, 200), 1, 2, WindowFocusType.TakeMouse, new Vector2(40));
            MenuManager.GET.GameWindows.Add(l_column);
            l_column.OpenControl();
            // A one-column window gives zero for both left and right, even with the grid window to
            // its left.
            Assert.Equal(Vector2.Zero, Press(l_column.ButtonArray[0, 0].Position, Buttons.DPadRight));
            Assert.Equal(Vector2.Zero, Press(l_column.ButtonArray[0, 0].Position, Buttons.DPadLeft));
        }

        [Fact]
        public void WindowRendersItselfAndItsButtonsOnTheirLayerOnlyWhileOpen() {
            MenuWindow l_window = GridWindow();
            string l_drawn = "";
            // The first callback draws the window and the second draws each button, both on the
            // middle layer.
            l_window.AttatchRendering((in_Title, in_Bounds, in_Open, in_Time, in_GameTime) => l_drawn += "W",
                                      (in_Title, in_Bounds, in_Open, in_Time, in_GameTime) => l_drawn += "b",
                                      RenderingLayer.Middleground);

            // While closed, nothing draws.
            l_window.RenderMiddleground(TestInput.Frame());
            Assert.Equal("", l_drawn);
            l_window.OpenControl();
            l_window.RenderBackground(TestInput.Frame());
            l_window.RenderForeground(TestInput.Frame());
            l_window.RenderMiddleground(TestInput.Frame());
            // Only the middle layer draws: the window first, then its two buttons.
            Assert.Equal("Wbb", l_drawn);
        }

        [Fact]
        public void FillBarFillsFromTheBottomWithAGreyToWhiteTint() {
            GraphicsDevice l_device = TestInput.Game.GraphicsDevice;
            // A 3 by 23 white texture, the size the fill source rectangle assumes, serves as both
            // base and fill.
            Texture2D l_white = new Texture2D(l_device, 3, 23);
            Color[] l_pixels = new Color[3 * 23];
            Array.Fill(l_pixels, Color.White);
            l_white.SetData(l_pixels);
            // Twice the 800x480 layout.
            g_EngineSettings.GET.BB_Width  = 1600;
            g_EngineSettings.GET.BB_Height = 960;
            FillBar l_bar = new FillBar(l_white, l_white, new Vector2(10, 0));
            // Max 10 gives alpha 0.5, 11 of the 23 rows and a 0.75 tint.
            l_bar.Update(5, 10);
            // A zero max keeps the earlier 10, so the bar is the same as after the previous call.
            l_bar.Update(5, 0);
            // 160 by 280 covers the base, which ends at (142,260).
            Color[] l_read = new Color[160 * 280];
            RenderTarget2D l_target = new RenderTarget2D(l_device, 160, 280);
            void Draw() {
                l_device.SetRenderTarget(l_target);
                l_device.Clear(Color.Black);
                g_Camera2D.SpriteBatch.Begin();
                l_bar.Render();
                g_Camera2D.SpriteBatch.End();
                l_device.SetRenderTarget(null);
                l_target.GetData(l_read);
            }
            Color At(int in_X, int in_Y) => l_read[in_Y * 160 + in_X];
            Draw();

            // Base (14,4) to (142,260) tinted 0.75; fill column x 38 to 62, y 68 to 252, the lower 88 rows filled.
            Assert.Equal(Color.Black, At(12, 100));
            // The scale factor is 1600/800 = 2, so the base is 16*2*4 = 128 wide and 32*2*4 = 256
            // tall; a 0.75 tint of 255 is stored as 191.
            Assert.Equal(new Color(191, 191, 191), At(20, 100));
            // The fill column starts at x 3*2*4 + 4 + 10 = 38 and y 8*2*4 + 4 = 68, with height
            // 23*8 = 184. Its 11 rows scale to 88, so the fill top moves down 96 to y 164, and
            // (40,160) shows the base.
            Assert.Equal(new Color(191, 191, 191), At(40, 160));
            Assert.Equal(Color.White, At(40, 170));
            Assert.Equal(Color.White, At(40, 250));
            // y 255 is below the fill's bottom edge at 252 but still inside the base.
            Assert.Equal(new Color(191, 191, 191), At(40, 255));

            // An empty value empties the fill, and the base turns 0.5 grey.
            l_bar.Update(0, 10);
            Draw();
            Assert.Equal(new Color(127, 127, 127), At(40, 250));
        }
    }
}
