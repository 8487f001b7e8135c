/*
 * Checks g_Controller against input states built by TestInput.Feed. It covers press and release
 * edges and holds of the mouse buttons, how the cursor follows the mouse, the left stick and code
 * that moves it, and D-pad presses that count on their first frame only.
 */
namespace NORTALOR.UNITEST {
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;
    using NORTALOR.CONTROLLERS;
    using Xunit;

    public class ControllerTests {
        /// <summary>
        /// Each test gets a fresh g_Controller, so no mouse history or pad state carries over from
        /// an earlier test.
        /// </summary>
        public ControllerTests() {
            TestInput.Reset();
        }

        /// <summary>
        /// Builds a pad with only the left stick set and, optionally, D-pad Up pressed; every other
        /// button and the right stick are at rest.
        /// </summary>
        private static GamePadState Pad(Vector2 in_LeftStick, bool in_DPadUp = false) {
            return new GamePadState(new GamePadThumbSticks(in_LeftStick, Vector2.Zero), new GamePadTriggers(), new GamePadButtons(),
                                    new GamePadDPad(in_DPadUp ? ButtonState.Pressed : ButtonState.Released, ButtonState.Released,
                                                    ButtonState.Released, ButtonState.Released));
        }

        [Fact]
        public void EdgesAndHoldsFollowTheMouseStates() {
            g_Controller l_controller = g_Controller.GET;
            Vector2 l_at = new Vector2(5, 5);

            // With only one state kept, a pressed button counts as just gone down, but a two-frame
            // hold needs two states.
            TestInput.Feed(l_at, true);
            Assert.True(l_controller.IsLeftMouseDown);
            Assert.False(l_controller.IsButtonHeld(MouseButton.Left, 2));
            TestInput.Feed(l_at, true, true);
            Assert.False(l_controller.IsLeftMouseDown);
            Assert.True(l_controller.IsRightMouseDown);
            Assert.True(l_controller.IsButtonHeld(MouseButton.Left, 2));
            // Left, released after being down, gives a release edge; right, down in both of the
            // last two states, gives none.
            TestInput.Feed(l_at, false, true);
            Assert.True(l_controller.IsLeftMouseReleased);
            Assert.False(l_controller.IsRightMouseReleased);
            Assert.False(l_controller.IsButtonHeld(MouseButton.Left, 1));
            TestInput.Feed(l_at);
            Assert.True(l_controller.IsRightMouseReleased);
            Assert.False(l_controller.IsLeftMouseReleased);
        }

        [Fact]
        public void CursorFollowsMouseMovesThumbstickAndCodeMoves() {
            g_Controller l_controller = g_Controller.GET;
            TestInput.Feed(new Vector2(100, 100));
            Assert.Equal(new Vector2(100, 100), l_controller.MousePositionOnScreen);

            // A mouse that has not moved leaves a cursor that the code moved where it is.
            l_controller.MousePositionOnScreen = new Vector2(300, 300);
            TestInput.Feed(new Vector2(100, 100));
            Assert.Equal(new Vector2(300, 300), l_controller.MousePositionOnScreen);

            // Stick up is screen up.
            TestInput.Feed(new Vector2(100, 100), in_Pad: Pad(new Vector2(0.5f, 1f)));
            // The stick adds (0.5, -1) * 10 to the code-set cursor, giving 300 + 5 and 300 - 10.
            // The mouse did not move, so it does not reset the cursor.
            Assert.Equal(new Vector2(305, 290), l_controller.MousePositionOnScreen);
            Assert.Equal(new Vector2(0.5f, 1f), l_controller.LeftThumbStickVal);

            // A mouse move replaces the cursor outright, and the default pad has a centred stick,
            // so nothing is added to it.
            TestInput.Feed(new Vector2(120, 110));
            Assert.Equal(new Vector2(120, 110), l_controller.MousePositionOnScreen);
        }

        [Fact]
        public void DPadIsDownOnlyOnThePressFrame() {
            // The previous pad state is the default with Up released, so the first pressed frame
            // is an edge and the second pressed frame is not.
            TestInput.Feed(Vector2.Zero, in_Pad: Pad(Vector2.Zero, true));
            Assert.True(g_Controller.GET.IsButtonDown(Button.Up));
            Assert.False(g_Controller.GET.IsButtonDown(Button.Down));
            TestInput.Feed(Vector2.Zero, in_Pad: Pad(Vector2.Zero, true));
            Assert.False(g_Controller.GET.IsButtonDown(Button.Up));
        }
    }
}
