using Microsoft.Xna.Framework;

namespace NORTALOR
{
    /// <summary>
    /// The back buffer's size, set by the game when its graphics device is ready.
    /// </summary>
    public class g_EngineSettings
    {
        public static g_EngineSettings GET = new g_EngineSettings();

        public int BB_Width;
        public int BB_Height;

        public float BB_WidthDiv2 => BB_Width / 2f;
        public Vector2 BB_Center => new Vector2(BB_Width / 2f, BB_Height / 2f);
        public Rectangle BB_FullScreenRect => new Rectangle(0, 0, BB_Width, BB_Height);

        /// <summary>
        /// Turns fractions of the screen into a position, so (0.5, 0.5) is the centre.
        /// </summary>
        public static Vector2 ScreenCoord(float in_X, float in_Y)
        {
            return new Vector2(GET.BB_Width * in_X, GET.BB_Height * in_Y);
        }
    }
}
