/*
 * Delegates for clicks, control rendering, per-frame updates and true/false checks, plus tags
 * naming control kinds.
 */
using Microsoft.Xna.Framework;
namespace DorteRen
{
    public delegate void OnClick();
    public delegate void ControlRender(string in_WindowTitle, Rectangle in_Bounds, bool in_HasFocus, float in_FocusTime, GameTime in_GameTime);
    public delegate void ControlUpdate(GameTime in_GameTime);
    public delegate bool OnEvaluateTrue();
    public enum ControlTypes
    {
        ERROR,
        Button,
        Window,
    }
}
