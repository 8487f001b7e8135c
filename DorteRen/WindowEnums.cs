/*
 * Draw layers and window focus kinds; MenuManager reads focus kind to set its flags.
 */
namespace DorteRen
{
    public enum RenderingLayer
    {
        Background,
        Middleground,
        Foreground,
    }
}

namespace DorteRen.Windows
{
    public enum WindowFocusType
    {
        Passive,
        TakeMouse,
        PauseGame,
        MAX_TYPES,
    }
}
