namespace DorteRen {
  using System;
  using NORTALOR;
  using NORTALOR.RENDERING_2D;
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Graphics;

  /// <summary>
  /// Can be used for any kind of fill bar
  /// </summary>
  public class FillBar {
    /// <summary>
    /// Draws a vertical bar scaled from an 800x480 base layout, with the fill growing up from the
    /// bottom.
    /// </summary>
    private readonly Texture2D HealthBarContentSprite;
    private readonly Texture2D HealthBarSprite;

    /// <summary>
    /// The max value that this fill bar is filled by, maximum value if CurrentValue/max is 1
    /// </summary>
    public double Max;

    private Rectangle BaseRenderRect;
    private Rectangle FillRenderRect;
    private Rectangle FillSourceRect;
    private double tCol;
    private Vector2 Offset;

    public FillBar(Texture2D in_Filling, Texture2D in_Basplate, Vector2 in_Offset) {
      HealthBarSprite = in_Basplate;
      HealthBarContentSprite = in_Filling;
      Offset = in_Offset;
    }

    /// <summary>
    /// Sets the fill bar values so it is ready to be rendered
    /// </summary>
    public void Update(double in_CurrentValue, double in_MaxValue) {

          // Values near zero count as zero, so an empty value draws an empty bar.
          if (Math.Abs(in_CurrentValue) < 0.001f) {
              in_CurrentValue = 0;
          }
      
      // A zero max keeps the earlier Max; if none was ever set, alpha divides by zero.
      if (in_MaxValue != 0d) Max = in_MaxValue;

      var alpha = in_CurrentValue / Max;
      // The fill art is 23 texels tall, e.g. half full gives 11 rows.
      var tHeight = (int)(alpha * 23);

      Vector2D TFactor = new Vector2D(g_EngineSettings.GET.BB_Width / 800d,
                                    g_EngineSettings.GET.BB_Height / 480d);

      BaseRenderRect = new Rectangle(4, 4, (int)(16 * TFactor.X * 4), (int)(32 * TFactor.Y * 4));
      FillRenderRect = new Rectangle((int)(3 * TFactor.X * 4) + 4, (int)(8 * TFactor.Y * 4) + 4, (int)(3 * TFactor.X * 4), (int)(23 * TFactor.Y * 4));
      // Source rectangle: the top tHeight rows of a 3-texel-wide fill texture.
      FillSourceRect = new Rectangle(0, 0, 3, tHeight);

      tHeight = (int)(tHeight * TFactor.Y * 4);
      // Moves the top down so the fill stays anchored at the bottom.
      FillRenderRect.Y += FillRenderRect.Height - tHeight;
      FillRenderRect.Height = tHeight;

      // Tint runs from 0.5 gray when empty to white when full.
      tCol = .5 + alpha * .5;
      BaseRenderRect.X += (int)Offset.X;
      BaseRenderRect.Y += (int)Offset.Y;
      FillRenderRect.X +=(int)Offset.X;
      FillRenderRect.Y +=(int)Offset.Y;
    }

    public void Render() {
      g_Camera2D.RenderSpriteRect(HealthBarSprite,
                                                        BaseRenderRect,
                                                        new Color((float)tCol, (float)tCol, (float)tCol, 1), 0);
      g_Camera2D.RenderSpriteRect(HealthBarContentSprite, FillRenderRect, FillSourceRect);
    }
  }
}
