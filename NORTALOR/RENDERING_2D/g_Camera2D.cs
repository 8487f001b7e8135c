using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NORTALOR.RENDERING_2D
{
    /// <summary>
    /// A double-precision X/Y pair.
    /// </summary>
    public struct Vector2D
    {
        public double X;
        public double Y;

        public Vector2D(double in_X, double in_Y)
        {
            X = in_X;
            Y = in_Y;
        }
    }

    /// <summary>
    /// Draws sprites in screen space through the game's SpriteBatch, which the game begins and
    /// ends around its 2D drawing.
    /// </summary>
    public static class g_Camera2D
    {
        public static SpriteBatch SpriteBatch;

        public static void RenderSpriteRect(Texture2D in_Texture, Rectangle in_Destination, Color in_Tint, float in_LayerDepth)
        {
            SpriteBatch.Draw(in_Texture, in_Destination, null, in_Tint, 0f, Vector2.Zero, SpriteEffects.None, in_LayerDepth);
        }

        public static void RenderSpriteRect(Texture2D in_Texture, Rectangle in_Destination, Rectangle in_Source)
        {
            SpriteBatch.Draw(in_Texture, in_Destination, in_Source, Color.White);
        }
    }
}
