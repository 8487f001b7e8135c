/*
 * Marks itself as holding the mouse when the mouse lies within MagnetDistance of its center, and
 * then pulls the mouse toward that center each frame unless either thumbstick is pushed past
 * MagnetThreshold. Update clears HasMouse before anything else, so a parent reading it after
 * Update sees only this frame's result.
 */
namespace DorteRen.Buttons {
    using NORTALOR;
    using NORTALOR.CONTROLLERS;
    using NORTALOR.RENDERING_2D;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class MenuButton : Control {
        public bool HasMouse;

        public float MagnetDistance;
        public float MagnetThreshold = 0.5f;

        public MenuButton(Vector2 in_CentralPosition, Vector2 in_Size) : base(in_CentralPosition,
                                                                              in_Size) {
            this.ControlType   = ControlTypes.Button;
            // Half the diagonal, so the radius reaches the corners: an 80x60 button gives 50.
            this.MagnetDistance = in_Size.Length() / 2;
        }

        public override void HandleInput(GameTime in_GameTime) {
            base.HandleInput(in_GameTime);
        }

        public override void Update(GameTime in_GameTime) {
            // Updated every frame to know if the mouse is in this window
            this.HasMouse = false;
            base.Update(in_GameTime);
            if (!IsOpen)
                return;

            // Magnet mouse to middle of button
            Vector2 mousePos = g_Controller.GET.MousePositionOnScreen;
            float dist = Vector2.Distance(mousePos, Position);

            if (dist > MagnetDistance)
                return;

            HasMouse                                 = true;

            // Dont magnet when using the controller to move mouse
            if (g_Controller.GET.LeftThumbStickVal.Length() > MagnetThreshold 
                || g_Controller.GET.RightThumbStickVal.Length() > MagnetThreshold) {
                    return;
                
            }
   
            // The pull falls from 1 at the center to 0 at the edge: distance 10 out of 50 gives
            // 0.8, which moves the mouse 0.8/3 of its offset.
            float alpha = (dist / MagnetDistance - 1) * -1;
            g_Controller.GET.MousePositionOnScreen -= (mousePos - Position) * (alpha / 3);
        }
    }
}
