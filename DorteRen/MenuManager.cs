/*
 * Holds the game's menu windows behind one shared instance and drives them each frame:
 * HandleInput, Update and the three Render passes walk GameWindows in list order. LoadContent
 * sizes and places left, right and center window slots from the back buffer size and
 * ButtonSize_Large, then TweakWindowsUp shifts the slots and non-passive windows up or down.
 * Update rebuilds the mouse and game focus flags from the open windows' focus kinds, so the
 * getters reflect the last Update. The other queries close or test windows by focus kind and find
 * the mouse over windows or buttons.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using NORTALOR;
using DorteRen.Windows;

namespace DorteRen
{
    public class MenuManager
    {
        /// <summary>
        /// Shared instance that callers use to reach the manager.
        /// </summary>
        public static MenuManager GET = new MenuManager();

        /// <summary>
        /// Order matters: every per-frame pass and every query walks this list from index 0 upward.
        /// </summary>
        public List<MenuWindow> GameWindows = new List<MenuWindow>();
        public Vector2 LeftWindowSize = Vector2.Zero, RightWindowSize = Vector2.Zero, CenterWindowSize = Vector2.Zero;
        public Vector2 LeftSideWindowPosition = Vector2.Zero, RightSideWindowPosition = Vector2.Zero, CenterWindowPosition = Vector2.Zero;

        public static Vector2 ButtonSize_Large = new Vector2(89f, 89f);
        public static Vector2 ButtonSize_Small = new Vector2(64f, 64f);


        public const float SafeAreaX = 0.9f, SafeAreaY = 0.8f;
        /// <summary>
        /// Rebuilt from scratch by each Update; false until the first Update and whenever no open
        /// window has the matching focus kind.
        /// </summary>
        private bool WindowHasGameFocus, WindowHasMouseFocus;
        public bool GetWindowMouseFocus { get { return WindowHasMouseFocus; } }
        public bool GetWindowGameFocus { get { return WindowHasGameFocus; } }

        // Button Margin between ButtonSize_Large and button drawing area in menu
        public static float ButtonMargin;

        /// <summary>
        /// Distance TweakWindowsUp moves slots from screen-middle height; set by LoadContent, so
        /// calling TweakWindowsUp first uses zero.
        /// </summary>
        public float WindowVerticalOffset;
        /// <summary>
        /// Needs g_EngineSettings back buffer sizes ready. Example with BB_Width 1280, BB_WidthDiv2
        /// 640 and BB_Height 720: side windows 551 by 497.5, center window 848.35 by 506.4.
        /// </summary>
        public void LoadContent(bool in_OffsetWindowsUp)
        {
            RightWindowSize.X = LeftWindowSize.X = (g_EngineSettings.GET.BB_WidthDiv2) - ButtonSize_Large.X;

            CenterWindowSize.Y = g_EngineSettings.GET.BB_Height - 2.4f * ButtonSize_Large.Y;
            RightWindowSize.Y = LeftWindowSize.Y = (g_EngineSettings.GET.BB_Height) - 2.5f * ButtonSize_Large.Y;
            CenterWindowSize.X = g_EngineSettings.GET.BB_Width - ButtonSize_Large.X * 4.85f;

            LeftSideWindowPosition = g_EngineSettings.ScreenCoord(0.25f, 0.5f);
            RightSideWindowPosition = g_EngineSettings.ScreenCoord(0.75f, 0.5f);
            CenterWindowPosition = g_EngineSettings.ScreenCoord(0.5f, 0.5f);
            WindowVerticalOffset = g_EngineSettings.ScreenCoord(0f, 0.05f).Y;
            // Runs after WindowVerticalOffset is set, because it places the Y of all three slots
            // from it; windows already in the list are moved too.
            TweakWindowsUp(in_OffsetWindowsUp);
            // Side slots are pulled half a large button toward the center; TweakWindowsUp never
            // touches X, so this shift survives later calls.
            LeftSideWindowPosition.X += ButtonSize_Large.X / 2f;
            RightSideWindowPosition.X -= ButtonSize_Large.X / 2f;
        }

        /// <summary>
        /// Sets each slot's Y to the middle-height ScreenCoord minus WindowVerticalOffset when
        /// true, plus it when false; repeated calls recompute rather than accumulate.
        /// </summary>
        public void TweakWindowsUp(bool in_OffsetWindowsUp)
        {
            if(in_OffsetWindowsUp == true)
            {
                LeftSideWindowPosition.Y = g_EngineSettings.ScreenCoord(0f, 0.5f).Y - WindowVerticalOffset;
                RightSideWindowPosition.Y = g_EngineSettings.ScreenCoord(0f, 0.5f).Y - WindowVerticalOffset;
                CenterWindowPosition.Y = g_EngineSettings.ScreenCoord(0f, 0.5f).Y - WindowVerticalOffset;
            }
            else
            {
                LeftSideWindowPosition.Y = g_EngineSettings.ScreenCoord(0f, 0.5f).Y + WindowVerticalOffset;
                RightSideWindowPosition.Y = g_EngineSettings.ScreenCoord(0f, 0.5f).Y + WindowVerticalOffset;
                CenterWindowPosition.Y = g_EngineSettings.ScreenCoord(0f, 0.5f).Y + WindowVerticalOffset;
            }
            for (int i = 0; i < GameWindows.Count; i++)
            {
                if (GameWindows[i].GetFocusType != WindowFocusType.Passive)
                {
                    // X is zeroed so only the vertical gap between the window and the right slot
                    // is passed to Move; passive windows are not moved.
                    Vector2 offset = RightSideWindowPosition;
                    offset -= GameWindows[i].Position;
                    offset.X = 0f;
                    GameWindows[i].Move(offset);
                }
            }
        }
        public void HandleInput(GameTime in_GameTime)
        {
            for (int i = 0; i < GameWindows.Count; i++)
            {
                GameWindows[i].HandleInput(in_GameTime);
            }
        }
        public void Update(GameTime in_GameTime)
        {
            // Cleared first so a window closed since the last frame no longer holds focus.
            WindowHasMouseFocus = WindowHasGameFocus = false;
            for (int i = 0; i < GameWindows.Count; i++)
            {
                // Each window updates before its open state is read, so one that closes during its
                // own Update does not count this frame.
                GameWindows[i].Update(in_GameTime);
                if (GameWindows[i].GetIsOpen)
                {
                    // Passive windows set neither flag; one TakeMouse and one PauseGame window
                    // together set both.
                    if (GameWindows[i].GetFocusType == WindowFocusType.TakeMouse)
                        WindowHasMouseFocus = true;
                    else if (GameWindows[i].GetFocusType == WindowFocusType.PauseGame)
                        WindowHasGameFocus = true;
                }
            }
        }
        public void RenderForeground(GameTime in_GameTime)
        {
            for (int i = 0; i < GameWindows.Count; i++)
            {
                GameWindows[i].RenderForeground(in_GameTime);
            }
        }
        public void RenderMiddleground(GameTime in_GameTime)
        {
            for (int i = 0; i < GameWindows.Count; i++)
            {
                GameWindows[i].RenderMiddleground(in_GameTime);
            }
        }
        public void RenderBackground(GameTime in_GameTime)
        {
            for (int i = 0; i < GameWindows.Count; i++)
            {
                GameWindows[i].RenderBackground(in_GameTime);
            }
        }

        /// <summary>
        /// Each flag selects one focus kind; open windows of selected kinds get CloseControl, the
        /// rest stay open. All false closes nothing.
        /// </summary>
        public void CloseAllWindows(bool in_ClosePassiveWindows, bool in_CloseTakeMouseWindows, bool in_ClosePauseGameWindows)
        {
            for (int i = 0; i < GameWindows.Count; i++)
            {
                if (GameWindows[i].GetIsOpen)
                {
                    if (in_ClosePassiveWindows == true &&
                        GameWindows[i].GetFocusType == WindowFocusType.Passive)
                        GameWindows[i].CloseControl();
                    else if (in_CloseTakeMouseWindows == true &&
                        GameWindows[i].GetFocusType == WindowFocusType.TakeMouse)
                        GameWindows[i].CloseControl();
                    else if (in_ClosePauseGameWindows == true &&
                            GameWindows[i].GetFocusType == WindowFocusType.PauseGame)
                        GameWindows[i].CloseControl();
                }
            }
        }

        /// <summary>
        /// True at the first open window whose focus kind is selected; false for an empty list or
        /// when no flag is set.
        /// </summary>
        public bool AnyWindowHasOpen(bool Passive, bool TakeMouse, bool PauseGame)
        {
            for (int i = 0; i < GameWindows.Count; i++)
            {
                if (GameWindows[i].GetIsOpen)
                {
                    if (Passive == true &&
                        GameWindows[i].GetFocusType == WindowFocusType.Passive)
                        return true;
                    else if (TakeMouse == true &&
                        GameWindows[i].GetFocusType == WindowFocusType.TakeMouse)
                        return true;
                    else if (PauseGame == true &&
                            GameWindows[i].GetFocusType == WindowFocusType.PauseGame)
                        return true;
                }
            }
            return false;
        }

        // for disabling clicks through windows.... Sorta. (well, in-between frames)
        public bool IsMouseWithinAnyWindow()
        {
            // Closed windows are skipped even if their area covers the mouse.
            for (int i = 0; i < GameWindows.Count; i++)
            {
                if (GameWindows[i].GetIsOpen && GameWindows[i].GetContainsMouse)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsMouseWithinAnyButtonOnAnyWindow()
        {
            // Early exit: with no open window under the mouse, ButtonList buttons are not checked
            // either.
            if (!IsMouseWithinAnyWindow())
                return false;

            for (int i = 0; i < GameWindows.Count; i++)
            {
                if (GameWindows[i].GetIsOpen && GameWindows[i].GetContainsMouse)
                {
                    // Grid bounds come from GetArraySize, X for the first index and Y for the
                    // second.
                    for (int j = 0; j < GameWindows[i].GetArraySize.X; j++)
                    {
                        for (int k = 0; k < GameWindows[i].GetArraySize.Y; k++)
                        {
                            if ((GameWindows[i].ButtonArray[j, k].ContainsMouse()) == true)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            // ButtonList is checked on every open window, whether or not it contains the mouse.
            for (int i = 0; i < GameWindows.Count; i++)
            {
                for (int j = 0; j < GameWindows[i].ButtonList.Count; j++)
                {
                    if (GameWindows[i].GetIsOpen && GameWindows[i].ButtonList[j].ContainsMouse() == true)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Smallest Y wins, the topmost on screen since Y grows downward; ties keep the earlier
        /// window. Closed windows count too; an empty list returns (0, int.MaxValue).
        /// </summary>
        public Vector2 GetHighestWindowPosition()
        {
            Vector2 result = new Vector2(0f, int.MaxValue);
            for (int i = 0; i < GameWindows.Count; i++)
            {
                if (GameWindows[i].Position.Y < result.Y)
                {
                    result = GameWindows[i].Position;
                }
            }
            return result;
        }

        public Vector2 GetlowestWindowPosition()
        {
            // Largest Y wins; an empty list returns the start value (0, -int.MaxValue).
            Vector2 result = new Vector2(0f, -int.MaxValue);
            for (int i = 0; i < GameWindows.Count; i++)
            {
                if (GameWindows[i].Position.Y > result.Y)
                {
                    result = GameWindows[i].Position;
                }
            }
            return result;
        }
    }
}
