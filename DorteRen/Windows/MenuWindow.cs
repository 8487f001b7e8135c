/*
 * A window control that owns a fixed grid of MenuButtons plus a free list, lays the grid out
 * inside its rectangle, and forwards input, update and rendering to every child. Each frame,
 * HandleInput passes input to the buttons and then moves the shared mouse position with the D-pad
 * by about one button step. It uses the Index that Update last took from whichever button reported
 * HasMouse, and the base Control logic runs last. SetIsOpen opens or closes every grid button
 * together and snaps the cursor to the screen center.
 */
namespace DorteRen.Windows {
    using System;
    using System.Collections.Generic;
    using DorteRen.Buttons;
    using NORTALOR;
    using NORTALOR.CONTROLLERS;
    using NORTALOR.RENDERING_2D;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;

    public class MenuWindow : Control {
        /// <summary>
        /// Grid width and height in buttons. Every loop over ButtonArray uses these bounds, so they
        /// must match the array's dimensions, as both constructors set them.
        /// </summary>
        protected Point ArrayBounds;

        protected Point ArraySize;

        /// <summary>
        /// The size of the buttons that make up this window
        /// </summary>
        private Vector2 ChildButtonSize;

        /// <summary>
        /// The buttons in this menus array, may be null if not used
        /// </summary>
        public MenuButton[, ] ButtonArray;

        /// <summary>
        /// The buttons in the menu that arent in a list
        /// </summary>
        public List<MenuButton> ButtonList;

        /// <summary>
        /// Stored and exposed through GetFocusType only; nothing here acts on it.
        /// </summary>
        protected WindowFocusType FocusType;

        /// <summary>
        /// The grid cell of the button that last reported HasMouse in Update. HandleInput reads it
        /// to block D-pad moves at the grid edges, and it keeps its old value while no button has
        /// the mouse.
        /// </summary>
        protected Point Index = Point.Zero;

        /// <summary>
        /// Refreshed only while the window is open, so after closing it may hold the last open
        /// frame's value.
        /// </summary>
        protected bool WindowContainsMouse;

        /// <summary>
        /// Sizes the window to fit the grid: each button takes its size plus one margin, and one
        /// extra margin closes the far edge. With a margin of 10, three buttons 100 wide give
        /// 3*110+10 = 340.
        /// </summary>
        public MenuWindow(string             in_Title, Vector2 in_CentralPosition, int    in_HorizontalButtons, int in_VerticalButtons,
                          WindowFocusType in_FocusType, Vector2  in_ButtonSize) : base(in_CentralPosition,
            new Vector2(in_HorizontalButtons * (in_ButtonSize.X + MenuManager.ButtonMargin),
                        in_VerticalButtons   * (in_ButtonSize.Y + MenuManager.ButtonMargin)) +
            new Vector2(MenuManager.ButtonMargin)) {
            this.ChildButtonSize = in_ButtonSize;
            ControlType          = ControlTypes.Window;
            Title                = in_Title;

            this.ButtonList = new List<MenuButton>();
            
            ArraySize = new(in_HorizontalButtons, in_VerticalButtons);
            FocusType = in_FocusType;
            ButtonArray = new MenuButton[in_HorizontalButtons, in_VerticalButtons];
            ArrayBounds = new(in_HorizontalButtons, in_VerticalButtons);
            // Top left most position 
            Vector2 StartPosition = in_CentralPosition - Size / 2;
            for (int i = 0; i < ArrayBounds.X; i++) {
                for (int j = 0; j < ArrayBounds.Y; j++) {
                    // Centers start one margin plus half a button in from the top-left corner and
                    // step by a button plus a margin. With the numbers above, they sit at 60, 170
                    // and 280 from the left edge.
                    Vector2 TempPosition = new Vector2(MenuManager.ButtonMargin) + in_ButtonSize / 2;
                    TempPosition.X += i*(in_ButtonSize.X + MenuManager.ButtonMargin);
                    TempPosition.Y += j*(in_ButtonSize.Y + MenuManager.ButtonMargin);
                    TempPosition   += StartPosition;
                    // Every cell is filled here, which SetIsOpen, HandleInput, Update and the
                    // render methods rely on, since they index ButtonArray without null checks.
                    ButtonArray[i, j] = (new(TempPosition, in_ButtonSize));
                }
            }
        }

        /// <summary>
        /// Move the menu to a new position relative to its current position
        /// </summary>
        /// <param name="in_AmmountToMoveBy"></param>
        public void Move(Vector2 in_AmmountToMoveBy) {
            // DestRectangle is cached from Position, so each moved control needs ResetDestRect, or
            // its hit-testing and drawing stay at the old place.
            this.Position += in_AmmountToMoveBy;
            ResetDestRect();
            for (int i = 0; i < ArrayBounds.X; i++) {
                for (int j = 0; j < ArrayBounds.Y; j++) {
                    if (ButtonArray[i, j] != null) {
                        ButtonArray[i, j].Position += in_AmmountToMoveBy;
                        ButtonArray[i, j].ResetDestRect();
                    }
                }
            }

            // Free-list buttons shift too, whereas RecenterElements repositions only grid buttons.
            for (int i = 0; i < this.ButtonList.Count; i++) {
                this.ButtonList[i].Position += in_AmmountToMoveBy;
                this.ButtonList[i].ResetDestRect();
            }
        }

        public void RecenterElements() {
            ResetDestRect();
            Vector2 StartPosition = Position - Size / 2;
            Vector2 ButtonSpace = new Vector2(ArraySize.X  * (ChildButtonSize.X + MenuManager.ButtonMargin),
                ArraySize.Y * (ChildButtonSize.Y + MenuManager.ButtonMargin));
            ButtonSpace /= 2;
            ButtonSpace -= new Vector2(MenuManager.ButtonMargin * 2);
            var remainder = Size / 2 - ButtonSpace;
            // The net start is Position minus half the grid span, plus one margin, plus half a
            // button. Two buttons 100 wide with a margin of 10 span 220, so the start is
            // Position.X - 110 + 10 + 50 = Position.X - 50, and the second button lands at
            // Position.X + 60.
            StartPosition += remainder;

            StartPosition +=    ChildButtonSize / 2 - new Vector2(MenuManager.ButtonMargin);
            for (int i = 0; i < ArrayBounds.X; i++) {
                for (int j = 0; j < ArrayBounds.Y; j++) {
                    if (ButtonArray[i, j] != null) {
                        Vector2 TempPosition = new Vector2(MenuManager.ButtonMargin) + ChildButtonSize / 2;
                        // These assignments replace the value set on the line above, so a center
                        // is StartPosition plus i and j whole steps.
                        TempPosition.X  =  i * (ChildButtonSize.X + MenuManager.ButtonMargin);
                        TempPosition.Y  =  j * (ChildButtonSize.Y + MenuManager.ButtonMargin);
                        
                        TempPosition    += StartPosition;
                        
                        ButtonArray[i, j].Position = TempPosition;
                        ButtonArray[i, j].ResetDestRect();
                    }
                }
            }
        }

        /// <summary>
        /// Takes a window size independent of the button count, then places the grid with the same
        /// arithmetic as RecenterElements. A later RecenterElements therefore reproduces these
        /// positions while Position and Size are unchanged.
        /// </summary>
        public MenuWindow(string             in_Title, Vector2 in_CentralPosition, Vector2 in_Size, int    in_HorizontalButtons,
                          int             in_VerticalButtons,
                          WindowFocusType in_FocusType,
                          Vector2         in_ButtonSize) : base(in_CentralPosition, in_Size) {
            this.ChildButtonSize = in_ButtonSize;
            ControlType          = ControlTypes.Window;
            Title                = in_Title;
            
            this.ButtonList = new List<MenuButton>();

            ArraySize = new(in_HorizontalButtons, in_VerticalButtons);
            FocusType = in_FocusType;
            ButtonArray = new MenuButton[in_HorizontalButtons, in_VerticalButtons];
            ArrayBounds = new(in_HorizontalButtons, in_VerticalButtons);
            // Top left most position 
            Vector2 StartPosition = in_CentralPosition - Size / 2;


            

            Vector2 ButtonSpace = new Vector2(in_HorizontalButtons * (in_ButtonSize.X + MenuManager.ButtonMargin),
                                              in_VerticalButtons * (in_ButtonSize.Y + MenuManager.ButtonMargin));
            ButtonSpace /= 2;
            ButtonSpace -= new Vector2(MenuManager.ButtonMargin * 2);
            var remainder = in_Size/2 - ButtonSpace;
            StartPosition += remainder;

            StartPosition +=    in_ButtonSize / 2 - new Vector2(MenuManager.ButtonMargin);
            for (int i = 0; i < ArrayBounds.X; i++) {
                for (int j = 0; j < ArrayBounds.Y; j++) {
                    Vector2 TempPosition = new Vector2(MenuManager.ButtonMargin) + in_ButtonSize / 2;
                    TempPosition.X  =  i * (in_ButtonSize.X + MenuManager.ButtonMargin);
                    TempPosition.Y  =  j * (in_ButtonSize.Y + MenuManager.ButtonMargin);
                    
                    TempPosition    += StartPosition;



                    ButtonArray[i, j] = (new(TempPosition, in_ButtonSize));
                }
            }
        }

        /// <summary>
        /// Opens or closes every grid button with the window. On either change it then warps the
        /// tracked mouse position and the system cursor to the back-buffer center, before the base
        /// setter fires DoOnOpen or DoOnClose and stores the state. Opening through OnOpen in
        /// Control.HandleInput assigns IsOpen directly and so skips this setter.
        /// </summary>
        public override bool SetIsOpen {
            set {
                for (int i = 0; i < ArrayBounds.X; i++) {
                    for (int j = 0; j < ArrayBounds.Y; j++) {
                        this.ButtonArray[i, j].SetIsOpen = value;
                    }
                }

                var pos = new Vector2(g_EngineSettings.GET.BB_Center.ToPoint().X,
                                      g_EngineSettings.GET.BB_Center.ToPoint().Y);
                g_Controller.GET.MousePositionOnScreen = pos;
                Mouse.SetPosition((int) pos.X, (int) pos.Y);
                

                base.SetIsOpen = value;
            }
        }

        public Point GetArraySize => ArraySize;

        public WindowFocusType GetFocusType => this.FocusType;

        public bool GetContainsMouse => WindowContainsMouse;


        public override void HandleInput(GameTime in_GameTime) {
            // While the window is closed, only the base logic runs, which is where OnOpen is
            // polled; the children get no input.
            if (!GetIsOpen) {
                base.HandleInput(in_GameTime);
                return;
            }
            
            



            if (this.ContainsMouse()) {
                WindowContainsMouse = true;
            }

            else {
                WindowContainsMouse = false;
            }
            // Children get input before the D-pad step and before the base logic, so their hit
            // tests use the mouse position from before this frame's D-pad move.
            for (int i = 0; i < ArrayBounds.X; i++) {
                for (int j = 0; j < ArrayBounds.Y; j++) {
                    this.ButtonArray[i, j].HandleInput(in_GameTime);
                }
            }

            for (int i = 0; i < this.ButtonList.Count; i++) {
                this.ButtonList[i].HandleInput(in_GameTime);
            }

            if (this.WindowContainsMouse) {
                
                // Each D-pad press moves the mouse by DpadStrength times a button's size; for
                // 60-pixel-high buttons that is 54 pixels.
                float up = MenuWindow.DpadStrength;
                float Down = MenuWindow.DpadStrength;
                float left = MenuWindow.DpadStrength;
                float right = MenuWindow.DpadStrength;

                bool topRow = Index.Y == 0;
                bool bottomRow = Index.Y == ArrayBounds.Y - 1;

                // On the top row, the up step is removed when GetHighestWindowPosition is not
                // above this window's center (screen Y grows downward). Otherwise it is doubled to
                // 1.8 button heights, carrying the cursor out past the row.
                if (topRow) {
                
                    Vector2 pos = MenuManager.GET.GetHighestWindowPosition();
                    if (pos.Y >= this.Position.Y) {
                        up = 0;
                    }
                    else {
                        up *= 2;
                    }
                }
            
                if (bottomRow) {
                    if (MenuManager.GET.GetlowestWindowPosition().Y <= this.Position.Y) {
                        Down = 0;
                    }
                    else {
                        Down *= 2;
                    }
                }
                // Sideways moves stop at the outer columns; with a single column, both are zero.
                if (Index.X == 0) {
                     left = 0;
                }
                
                if (Index.X == ArrayBounds.X - 1) {
                     right = 0;
                }
            
                // Move Mouse Position over Dpad
                if (g_Controller.GET.IsButtonDown(Button.Up)) {
                    g_Controller.GET.MousePositionOnScreen.Y -= this.ChildButtonSize.Y * up;


                }
            
                if (g_Controller.GET.IsButtonDown(Button.Down)) {
                    g_Controller.GET.MousePositionOnScreen.Y += this.ChildButtonSize.Y * Down;

                }
            
                if (g_Controller.GET.IsButtonDown(Button.Left)) {
                    g_Controller.GET.MousePositionOnScreen.X -= this.ChildButtonSize.X * left;
                }
            
                if (g_Controller.GET.IsButtonDown(Button.Right)) {
                    g_Controller.GET.MousePositionOnScreen.X += this.ChildButtonSize.X * right;
                }
            }
            
            // The base logic runs last, so the window's OnClose, hover, click and drag callbacks
            // see the mouse after the D-pad step.
            base.HandleInput(in_GameTime);
        }

        public override void Update(GameTime in_GameTime) {
            // The base runs even when the window is closed, so OpenTime resets to zero; children
            // update only while it is open.
            base.Update(in_GameTime);
            if (!GetIsOpen)
                return;

            for (int i = 0; i < ArrayBounds.X; i++) {
                for (int j = 0; j < ArrayBounds.Y; j++) {
                    this.ButtonArray[i, j].Update(in_GameTime);
                    // Buttons are scanned column by column, so when several report HasMouse, the
                    // last one in that order becomes Index. Free-list buttons never set it.
                    if (ButtonArray[i, j].HasMouse) {
                        Index = new(i, j);
                    }
                }
            }

            for (int i = 0; i < this.ButtonList.Count; i++) {
                this.ButtonList[i].Update(in_GameTime);
            }
        }

        /// <summary>
        /// Each layer draws the window's own callback first and then the grid and list buttons, so
        /// buttons appear over the window within the same layer. Nothing draws while the window is
        /// closed.
        /// </summary>
        public override void RenderBackground(GameTime in_GameTime) {
            if (!GetIsOpen)
                return;
            base.RenderBackground(in_GameTime);
            for (int i = 0; i < ArrayBounds.X; i++) {
                for (int j = 0; j < ArrayBounds.Y; j++) {
                    this.ButtonArray[i, j].RenderBackground(in_GameTime);
                }
            }

            for (int i = 0; i < this.ButtonList.Count; i++) {
                this.ButtonList[i].RenderBackground(in_GameTime);
            }
        }

        public override void RenderMiddleground(GameTime in_GameTime) {
            if (!GetIsOpen)
                return;
            base.RenderMiddleground(in_GameTime);
            for (int i = 0; i < ArrayBounds.X; i++) {
                for (int j = 0; j < ArrayBounds.Y; j++) {
                    this.ButtonArray[i, j].RenderMiddleground(in_GameTime);
                }
            }

            for (int i = 0; i < this.ButtonList.Count; i++) {
                this.ButtonList[i].RenderMiddleground(in_GameTime);
            }
        }

        public override void RenderForeground(GameTime in_GameTime) {
            if (!GetIsOpen)
                return;
            base.RenderForeground(in_GameTime);
            for (int i = 0; i < ArrayBounds.X; i++) {
                for (int j = 0; j < ArrayBounds.Y; j++) {
                    this.ButtonArray[i, j].RenderForeground(in_GameTime);
                }
            }

            for (int i = 0; i < this.ButtonList.Count; i++) {
                this.ButtonList[i].RenderForeground(in_GameTime);
            }
        }

        /// <summary>
        /// Free-list buttons are not reached here and need their rendering attached separately.
        /// </summary>
        public virtual void AttatchRendering(ControlRender in_WindowRender,ControlRender in_ButtonRender, RenderingLayer in_Layer) {
            AttatchRendering(in_WindowRender, in_Layer);
            for (int i = 0; i < ArrayBounds.X; i++) {
                for (int j = 0; j < ArrayBounds.Y; j++) {
                    this.ButtonArray[i, j].AttatchRendering(in_ButtonRender, in_Layer);
                }
            }
        }
        public const float DpadStrength = .9f;

        public void Reposition() {
            Vector2 resMultiplier =
                new(1280f / g_EngineSettings.GET.BB_FullScreenRect.Width,
                    720f / g_EngineSettings.GET.BB_FullScreenRect.Height);
            Vector2 inverseResMult = Vector2.One / resMultiplier;
            
            // The inverted multiplier scales this fixed point with the back buffer: a 1920x1080
            // full-screen rect gives (344*1.5, 298*1.5) = (516, 447). Size is not scaled, and
            // RecenterElements then moves only the grid buttons.
            Position = new Vector2(344,298) * inverseResMult;
            RecenterElements();
        }
    }
}
