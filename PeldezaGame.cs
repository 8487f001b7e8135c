/*
 * Sets up and runs a one-window menu demo. The constructor installs the graphics manager and the
 * counting content manager. LoadContent copies the back buffer size into g_EngineSettings, creates
 * the shared SpriteBatch, loads the placeholder texture and builds a window whose buttons raise
 * FillValue on a left click or hold. Each Update feeds g_Controller from the mouse and the first
 * gamepad before the menus handle input, then passes the fill to the bar; Draw renders the menu
 * layers, the bar and a square cursor inside one SpriteBatch pass.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DorteRen;
using DorteRen.Buttons;
using DorteRen.Windows;
using NORTALOR;
using NORTALOR.CONTROLLERS;
using NORTALOR.OUTPUT;
using NORTALOR.RENDERING_2D;

namespace Peldeza
{
    /// <summary>
    /// The start: one menu window of buttons whose clicks and holds fill a bar, and a cursor.
    /// </summary>
    public class PeldezaGame : InternalPeldezaGame
    {
        public const double FillMax = 10;

        public MenuWindow MainWindow;
        public double FillValue;

        private Texture2D BlankTexture;
        private FillBar ClickBar;

        public PeldezaGame()
        {
            new InternalGraphicsDeviceManager(this);
            // Replacing Content sends every Load, including the placeholder's, through
            // PeldezaContentManager's tallies.
            Content = new PeldezaContentManager(Services, "Content");
        }

        protected override void LoadContent()
        {
            Log.Initialize();
            // The size is copied before the menu code runs, so anything reading g_EngineSettings
            // sees the real back buffer.
            g_EngineSettings.GET.BB_Width = GraphicsDevice.PresentationParameters.BackBufferWidth;
            g_EngineSettings.GET.BB_Height = GraphicsDevice.PresentationParameters.BackBufferHeight;
            // Draw and every g_Camera2D call use this batch, so it must exist before the first
            // Draw.
            g_Camera2D.SpriteBatch = new SpriteBatch(GraphicsDevice);
            BlankTexture = Content.Load<Texture2D>("Blank");
            ClickBar = new FillBar(BlankTexture, BlankTexture, Vector2.Zero);

            MenuManager.ButtonMargin = 8f;
            MenuManager.GET.LoadContent(false);
            MainWindow = new MenuWindow("Menu", MenuManager.GET.CenterWindowPosition, MenuManager.GET.CenterWindowSize, 3, 2,
                                        WindowFocusType.TakeMouse, MenuManager.ButtonSize_Large);
            MainWindow.AttatchRendering(RenderWindow, RenderButton, RenderingLayer.Background);
            foreach (MenuButton l_button in MainWindow.ButtonArray)
            {
                // Both a click and a hold are wired to AddToFill.
                l_button.OnMouseLeftClick += AddToFill;
                l_button.OnMouseLeftHold += AddToFill;
            }
            MenuManager.GET.GameWindows.Add(MainWindow);
            MainWindow.OpenControl();
        }

        private void AddToFill()
        {
            // Cycles from 1 to FillMax: 0 gives 1, 9 gives 10, and 10 gives 10 % 10 + 1 = 1.
            FillValue = FillValue % FillMax + 1;
        }

        private void RenderWindow(string in_WindowTitle, Rectangle in_Bounds, bool in_HasFocus, float in_FocusTime, GameTime in_GameTime)
        {
            g_Camera2D.RenderSpriteRect(BlankTexture, in_Bounds, Color.DarkSlateGray, 0);
        }

        private void RenderButton(string in_WindowTitle, Rectangle in_Bounds, bool in_HasFocus, float in_FocusTime, GameTime in_GameTime)
        {
            // Tests against the controller's cursor, which the left stick can move, rather than
            // against the raw mouse position.
            Color l_tint = in_Bounds.Contains(g_Controller.GET.MousePositionOnScreen) ? Color.LightSteelBlue : Color.SteelBlue;
            g_Camera2D.RenderSpriteRect(BlankTexture, in_Bounds, l_tint, 0);
        }

        protected override void Update(GameTime in_GameTime)
        {
            GamePadState l_pad = GamePad.GetState(PlayerIndex.One);
            if (l_pad.Buttons.Back == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Escape))
                Exit();

            // The controller is updated before the menus handle input, so they read this frame's
            // edges; the bar is updated afterwards, with any fill the handlers added.
            g_Controller.GET.Update(Mouse.GetState(), l_pad);
            MenuManager.GET.HandleInput(in_GameTime);
            MenuManager.GET.Update(in_GameTime);
            ClickBar.Update(FillValue, FillMax);
            base.Update(in_GameTime);
        }

        protected override void Draw(GameTime in_GameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            // One Begin and End pair surrounds all 2D drawing, because g_Camera2D draws through
            // this shared batch.
            g_Camera2D.SpriteBatch.Begin();
            MenuManager.GET.RenderBackground(in_GameTime);
            MenuManager.GET.RenderMiddleground(in_GameTime);
            MenuManager.GET.RenderForeground(in_GameTime);
            ClickBar.Render();
            Point l_cursor = g_Controller.GET.MousePositionOnScreen.ToPoint();
            // An 8x8 square centred on the cursor, drawn last so it lies over the menu and the
            // bar.
            g_Camera2D.RenderSpriteRect(BlankTexture, new Rectangle(l_cursor.X - 4, l_cursor.Y - 4, 8, 8), Color.Yellow, 0);
            g_Camera2D.SpriteBatch.End();
            base.Draw(in_GameTime);
        }

        public static void Main()
        {
            // The using block disposes the game once Run returns.
            using (PeldezaGame l_game = new PeldezaGame())
            {
                l_game.Run();
            }
        }
    }
}
