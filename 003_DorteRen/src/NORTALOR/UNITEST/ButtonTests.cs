namespace NORTALOR.UNITEST {
    using DorteRen;
    using DorteRen.Buttons;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;

    /// <summary>
    /// Holds no tests yet; constructing it has no effect.
    /// </summary>
    public class ButtonTests {
        public ButtonTests() {
        }
    }
}
