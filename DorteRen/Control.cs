namespace DorteRen {
    using System;
    using System.Linq;
    using NORTALOR.CONTROLLERS;
    using NORTALOR.RENDERING_2D;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// A piece of a UI that represents some work or function
    /// </summary>
    public abstract class Control {
        /// <summary>
        /// Consecutive holds at or above this count give the full hold-repeat speedup.
        /// </summary>
        private const int  HasHeldConsecutiveCountMax = 16;
        public const  float    DragDist                   = 50;
        /// <summary>
        /// Hold time in milliseconds before OnMouseLeftHold first fires.
        /// </summary>
        public const  int    MaxHoldTimeMS              = 500;
        /// <summary>
        /// The most that a repeat can be pre-filled, so repeats fire no faster than every 100 ms
        /// (500 - 400).
        /// </summary>
        public const  int    MinHoldTimeMS              = 400;
        
        /// <summary>
        /// What type of control is this, ie/button, window, etc
        /// </summary>
        public ControlTypes ControlType;

        /// <summary>
        /// Is this control rendering its controls
        /// </summary>
        protected bool IsOpen;

        /// <summary>
        /// How long has this control been open for
        /// </summary>
        protected float OpenTime;

        /// <summary>
        /// What is the position of tthis control
        /// </summary>
        public Vector2 Position;

        /// <summary>
        /// Where does this control exist on the screen
        /// </summary>
        protected Rectangle DestRectangle;

        /// <summary>
        /// How big is this control
        /// </summary>
        public Vector2 Size;

        /// <summary>
        /// Called every frame if this control is closed, if it returns "true" then it opens, if it returns false nothing happens
        /// </summary>
        public OnEvaluateTrue OnOpen;

        /// <summary>
        /// Called every frame if this control is open, if it returns "true" then it closes, if it returns false nothing happens
        /// </summary>
        public OnEvaluateTrue OnClose;
        /// <summary>
        /// Taken from the clock, so two controls built in the same tick share a value.
        /// </summary>
        private   long        id        = DateTime.Now.Ticks;

        /// <summary>
        /// The title of this control
        /// </summary>
        public string Title = "";

        /// <summary>
        /// Where the left mouse button was first pressed, -1 if not pressed
        /// </summary>
        private Vector2 FirstClick = new Vector2(-1, -1);

        /// <summary>
        /// Is the control currently being dragged
        /// </summary>
        private bool IsDragging;

        /// <summary>
        /// Called every frame while the control is being dragged
        /// </summary>
        public OnClick OnDrag { get; set; }

        /// <summary>
        /// Called once when the mouse leaves the control
        /// </summary>
        public OnClick OnMouseExitRect;

        /// <summary>
        /// Called once when the mouse enters the control
        /// </summary>
        public OnClick OnMouseEnterRect;

        /// <summary>
        /// Called when the control is closed
        /// </summary>
        public OnClick DoOnClose;

        /// <summary>
        /// Called when the control is from closed to open
        /// </summary>
        public OnClick DoOnOpen;

        /// <summary>
        /// Called once when the mouses right button is pressed down
        /// </summary>
        public OnClick OnMouseRightClick;

        /// <summary>
        /// Called once when the mouses right button is released
        /// </summary>
        public OnClick OnMouseRightRelease;

        /// <summary>
        /// Called when the mouse is hovering over this control, can happen muliple frames in a row
        /// </summary>
        public OnClick OnMouseHover;

        /// <summary>
        /// Called once when the mouses left button is pressed down
        /// </summary>
        public OnClick OnMouseLeftClick;

        /// <summary>
        /// Called once when the mouses left button is pressed down, does not stop further input handling
        /// </summary>
        public OnClick OnMouseLeftClickForZenlebex;

        /// <summary>
        /// Called once when the mouses left button is released
        /// </summary>
        public OnClick OnMouseLeftRelease;

        /// <summary>
        /// Useful for closing when clicking anywhere
        /// </summary>
        public OnClick OnMouseLeftReleaseAnywhere;

        /// <summary>
        /// Called the frame that the mouses left button is held continiously over the button
        /// </summary>
        public OnClick OnMouseLeftHold;

        private float HoldTimeLeftMouse;

        /// <summary>
        /// Did the control contain the mouse last frame, for the enter and exit callbacks
        /// </summary>
        private bool HadMouse;

        /// <summary>
        /// Counts hold callbacks in a row; cleared by the release-anywhere handler added in the
        /// constructor.
        /// </summary>
        private int HasHeldConsecutiveCount;

        /// <summary>
        /// Callback for when the Control wants to render anything, 
        /// called in conjuntion with Components so that Components may
        /// modify this rendering, or just to render things within a Control ie/ a Window
        /// </summary>
        public ControlRender OnBackgroundRender;
        /// <summary>
        /// Called on the middle render layer
        /// </summary>
        public ControlRender OnMiddlegroundRender;
        /// <summary>
        /// Called on the foreground render layer
        /// </summary>
        public ControlRender OnForegroundRender;

        /// <summary>
        /// For when an event happens that requires the control to be updated
        /// </summary>
        public ControlUpdate OnControlUpdate;

        /// <summary>
        /// Position is the centre of the control, not its top-left corner.
        /// </summary>
        public Control( Vector2 in_CentralPosition, Vector2 in_Size) {
            Position = in_CentralPosition;
            Size     = in_Size;
            // Any left release anywhere resets the hold-repeat speedup, so the next hold starts
            // slow again.
            OnMouseLeftReleaseAnywhere += () => HasHeldConsecutiveCount = 0;
            ResetDestRect();
        }

        public virtual bool GetIsOpen => IsOpen;

        /// <summary>
        /// Runs DoOnOpen or DoOnClose before IsOpen changes, so handlers still see the old state;
        /// it fires on every set, even when the value is unchanged.
        /// </summary>
        public virtual bool SetIsOpen {
            set {
                if (value) {
                    if (DoOnOpen != null)
                        DoOnOpen();
                }
                else {
                    if (DoOnClose != null)
                        DoOnClose();
                }

                IsOpen = value;
            }
        }

        public float GetOpenTime => OpenTime;

        public Rectangle GetDestRect => DestRectangle;

        /// <summary>
        /// Converts the centre and size into a top-left rectangle, e.g. centre (100,50) with size
        /// (40,20) gives X=80, Y=40, W=40, H=20.
        /// </summary>
        public void ResetDestRect() {
            DestRectangle.X      = (int)Math.Round(this.Position.X - (Size.X/ 2), 0);
            DestRectangle.Y      = (int)Math.Round(this.Position.Y -(Size.Y/ 2),0);
            DestRectangle.Width  = (int)Math.Round(Size.X,0);
            DestRectangle.Height = (int)Math.Round(Size.Y,0);
        }

        /// <summary>
        /// Handle the mouse input for this control
        /// </summary>
        public virtual void HandleInput(GameTime in_GameTime) {
            bool wasClosed = false;
            // A close in this frame stops OnOpen from reopening in the same frame.
            if (OnClose != null && GetIsOpen && OnClose()) {
                SetIsOpen = false;
                wasClosed = true;
            }
            if (OnOpen != null && !GetIsOpen && OnOpen())
                if (!wasClosed) {
                    // Sets the field directly, so DoOnOpen does not run when OnOpen opens the
                    // control.
                    IsOpen = true;
                }
            // Don't accept input if closed
            if (this.ControlType == ControlTypes.Window && !GetIsOpen) {
                // Closed windows still run the OnOpen/OnClose checks above, but take no mouse
                // input.
                return;
            }
            

            bool containsMouse = this.ContainsMouse();
            if (containsMouse != HadMouse) {
                HadMouse = containsMouse;
                if (containsMouse && OnMouseEnterRect != null) {
                    OnMouseEnterRect();
                }
                else if (!containsMouse && OnMouseExitRect != null) {
                    OnMouseExitRect();
                }
            }
            if (containsMouse) {
                if (OnMouseHover != null) {
                    OnMouseHover();
                }
                if (OnMouseRightClick != null && g_Controller.GET.IsRightMouseDown) {
                    OnMouseRightClick();
                }
                if (OnMouseRightRelease != null && g_Controller.GET.IsRightMouseReleased) {
                    OnMouseRightRelease();
                }
            }

            /// If we want to close when clicking anywhere
            if (OnMouseLeftReleaseAnywhere != null && g_Controller.GET.IsLeftMouseReleased) {
                OnMouseLeftReleaseAnywhere();
            }

            if (this.ContainsMouse()) {
                if (g_Controller.GET.IsLeftMouseDown) {
                    // Records the press point only when the press lands inside the control; hold
                    // and drag need that point to be inside the rectangle.
                    FirstClick = g_Controller.GET.MouseStates[0].GetPosition();
                }
                if (this.OnMouseLeftHold != null && DestRectangle.Contains(FirstClick)) {
                    if (g_Controller.GET.IsButtonHeld(MouseButton.Left, hold_time:2)) {
                        // Adds milliseconds per frame until MaxHoldTimeMS is reached.
                        HoldTimeLeftMouse += in_GameTime.ElapsedGameTime.Milliseconds;
                        
                        if (HoldTimeLeftMouse >= MaxHoldTimeMS) {
                            OnMouseLeftHold();
                            HoldTimeLeftMouse = 0;
                            if (HasHeldConsecutiveCount > 1) {
                                // Ramps the pre-fill with streak length, e.g. a count of 8 gives
                                // 8/16 = 0.5, so 200 ms is pre-filled and the next repeat comes
                                // after 300 ms.
                                float alpha = HasHeldConsecutiveCount / (float)HasHeldConsecutiveCountMax;
                                if (alpha > 1) {
                                    alpha = 1;
                                }
                                HoldTimeLeftMouse += (MinHoldTimeMS * alpha);

                            }
                            HasHeldConsecutiveCount++;
                            // Returning here skips click, release and drag handling in the frame a
                            // hold fires.
                            return;
                        }
                        
                    }
                }
                if (this.OnMouseLeftClick != null && g_Controller.GET.IsLeftMouseDown) {
                    this.OnMouseLeftClick();

                    // A handled click ends input for this frame; OnMouseLeftClickForZenlebex runs
                    // only when no OnMouseLeftClick is set.
                    return;
                }

                if (this.OnMouseLeftClickForZenlebex != null && g_Controller.GET.IsLeftMouseDown) {
                    this.OnMouseLeftClickForZenlebex();
                }

                if (g_Controller.GET.IsLeftMouseReleased && this.OnMouseLeftRelease != null) {
                    this.OnMouseLeftRelease();

                    return;
                }
            }
            
            else {
                // Reset timer because not holding anywhere
                HoldTimeLeftMouse = 0;
            }
            
            
            // Reset because not holding at all
            if (!g_Controller.GET.IsButtonHeld(MouseButton.Left, hold_time: 1)) {
                HoldTimeLeftMouse                =  0;
                FirstClick                       =  new Vector2(-1);
                IsDragging                       =  false;
            }

            
            // Checking if should start dragging 
            if (Title != "Backpack") {

                if (!IsDragging) {
                    // Starts a drag only while held past the press frame and after moving more
                    // than DragDist pixels from the press point.
                    if (!g_Controller.GET.IsLeftMouseDown && g_Controller.GET.IsButtonHeld(MouseButton.Left,
                                                                                           hold_time: 2)) {
                        if (DestRectangle.Contains(FirstClick)) {
                            if (Vector2.Distance(FirstClick, g_Controller.GET.MouseStates[0].GetPosition()) > DragDist) {
                                IsDragging = true;
                            }
                        }
                    }
                }

                // Already dragging
                else {
                    /// Reset dragging since mouse was let go
                    if (!g_Controller.GET.IsButtonHeld(MouseButton.Left, hold_time: 2)) {
                        IsDragging = false;
                    }
                    // Still dragging
                    else {
                        if (OnDrag != null) {


                            OnDrag();
                        }
                    }
                }
            }
            
            // A release always ends the drag and clears the press point, even outside the control.
            if (g_Controller.GET.IsLeftMouseReleased) {
                IsDragging = false;
                FirstClick = new Vector2(-1);
            }
        }

        /// <summary>
        /// Truncates the mouse position to whole pixels before the hit test.
        /// </summary>
        public bool ContainsMouse() {
            Vector2 mousePos = g_Controller.GET.MousePositionOnScreen;
            return
                DestRectangle.Contains(new Microsoft.Xna.Framework.Point((int)mousePos.X, (int)mousePos.Y));
        }


        /// <summary>
        /// Update for if the control ever needs one!
        /// </summary>
        public virtual void Update(GameTime in_GameTime) {
            if (GetIsOpen) {
                // OpenTime is seconds since the control opened; it is zero while closed.
                OpenTime += in_GameTime.GetElapsedSeconds();
            }
            else {
                OpenTime = 0;
            }

            /// Execute OnControlUpdate
            if (OnControlUpdate != null && GetIsOpen) 
                OnControlUpdate(in_GameTime);
        }

        /// <summary>
        /// Render anything that needs rendering
        /// </summary>
        public virtual void RenderBackground(GameTime in_GameTime) {
            if (this.OnBackgroundRender != null) {
                this.OnBackgroundRender(this.Title, this.DestRectangle, GetIsOpen, GetOpenTime, in_GameTime);
            }
        }

        /// <summary>
        /// Render anything that needs rendering
        /// </summary>
        public virtual void RenderMiddleground(GameTime in_GameTime) {
            if (this.OnMiddlegroundRender != null) {
                this.OnMiddlegroundRender(this.Title, this.DestRectangle, GetIsOpen, GetOpenTime, in_GameTime);
            }

            
        }

        /// <summary>
        /// Render anything that needs rendering
        /// </summary>
        public virtual void RenderForeground(GameTime in_GameTime) {
            if (this.OnForegroundRender != null) {
                this.OnForegroundRender(this.Title, this.DestRectangle, GetIsOpen, GetOpenTime, in_GameTime);
            }
        }

        /// <summary>
        /// Attatch a render for this panel
        /// </summary>
        public virtual void AttatchRendering(ControlRender in_RenderCall, RenderingLayer in_Layer) {
            switch (in_Layer) {
                case RenderingLayer.Foreground:
                    this.OnForegroundRender += in_RenderCall;
                    break;
                case RenderingLayer.Middleground:
                    this.OnMiddlegroundRender += in_RenderCall;
                    break;
                case RenderingLayer.Background:
                    this.OnBackgroundRender += in_RenderCall;
                    break;
           }
        }

        public void CloseControl() {
            SetIsOpen = false;
        }

        public void OpenControl() {
            SetIsOpen = true;
        }

        public void ToggleOpenOrClosed() {
            SetIsOpen =  !GetIsOpen;
        }
    }
}
