using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace NORTALOR.CONTROLLERS
{
    public enum MouseButton
    {
        Left,
        Right,
    }

    /// <summary>
    /// The D-pad directions.
    /// </summary>
    public enum Button
    {
        Up,
        Down,
        Left,
        Right,
    }

    /// <summary>
    /// The input state for the UI, fed once a frame from the mouse and the gamepad.
    /// </summary>
    public class g_Controller
    {
        public static g_Controller GET = new g_Controller();

        /// <summary>
        /// How many mouse states are kept for IsButtonHeld.
        /// </summary>
        private const int MouseStatesKept = 8;

        /// <summary>
        /// Pixels the cursor moves per frame with the left thumbstick fully pushed.
        /// </summary>
        public const float ThumbStickSpeed = 10f;

        /// <summary>
        /// The latest mouse states, newest first.
        /// </summary>
        public List<MouseState> MouseStates = new List<MouseState>();

        /// <summary>
        /// The cursor the controls hit-test; follows the mouse when it moves and the left
        /// thumbstick, and may be moved by the code.
        /// </summary>
        public Vector2 MousePositionOnScreen;

        private GamePadState PadState;
        private GamePadState LastPadState;

        public Vector2 LeftThumbStickVal => PadState.ThumbSticks.Left;
        public Vector2 RightThumbStickVal => PadState.ThumbSticks.Right;

        public bool IsLeftMouseDown => WentDown(MouseButton.Left);
        public bool IsLeftMouseReleased => WentUp(MouseButton.Left);
        public bool IsRightMouseDown => WentDown(MouseButton.Right);
        public bool IsRightMouseReleased => WentUp(MouseButton.Right);

        public void Update(MouseState in_MouseState, GamePadState in_PadState)
        {
            if (MouseStates.Count == 0 || MouseStates[0].Position != in_MouseState.Position)
            {
                MousePositionOnScreen = in_MouseState.GetPosition();
            }
            MouseStates.Insert(0, in_MouseState);
            if (MouseStates.Count > MouseStatesKept)
            {
                MouseStates.RemoveAt(MouseStatesKept);
            }

            LastPadState = PadState;
            PadState = in_PadState;
            // Stick up is positive Y, screen down is positive Y.
            MousePositionOnScreen += new Vector2(LeftThumbStickVal.X, -LeftThumbStickVal.Y) * ThumbStickSpeed;
        }

        /// <summary>
        /// True when the button was down in each of the last hold_time frames.
        /// </summary>
        public bool IsButtonHeld(MouseButton in_Button, int hold_time)
        {
            if (MouseStates.Count < hold_time)
                return false;
            for (int i = 0; i < hold_time; i++)
            {
                if (!IsPressed(MouseStates[i], in_Button))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// True on the frame the D-pad direction is pressed.
        /// </summary>
        public bool IsButtonDown(Button in_Button)
        {
            return GetDPad(PadState, in_Button) == ButtonState.Pressed && GetDPad(LastPadState, in_Button) == ButtonState.Released;
        }

        private static ButtonState GetDPad(GamePadState in_State, Button in_Button)
        {
            switch (in_Button)
            {
                case Button.Up:
                    return in_State.DPad.Up;
                case Button.Down:
                    return in_State.DPad.Down;
                case Button.Left:
                    return in_State.DPad.Left;
                default:
                    return in_State.DPad.Right;
            }
        }

        private static bool IsPressed(MouseState in_State, MouseButton in_Button)
        {
            ButtonState l_state = in_Button == MouseButton.Left ? in_State.LeftButton : in_State.RightButton;
            return l_state == ButtonState.Pressed;
        }

        private bool WentDown(MouseButton in_Button)
        {
            return MouseStates.Count > 0 && IsPressed(MouseStates[0], in_Button)
                && (MouseStates.Count == 1 || !IsPressed(MouseStates[1], in_Button));
        }

        private bool WentUp(MouseButton in_Button)
        {
            return MouseStates.Count > 1 && !IsPressed(MouseStates[0], in_Button) && IsPressed(MouseStates[1], in_Button);
        }
    }

    public static class ControllerExtensions
    {
        public static Vector2 GetPosition(this MouseState in_State)
        {
            return new Vector2(in_State.X, in_State.Y);
        }

        public static float GetElapsedSeconds(this GameTime in_GameTime)
        {
            return (float)in_GameTime.ElapsedGameTime.TotalSeconds;
        }
    }
}
