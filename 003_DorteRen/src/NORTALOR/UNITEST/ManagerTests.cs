namespace NORTALOR.UNITEST {
    using DorteRen;
    using Microsoft.Xna.Framework.Audio;

    /// <summary>
    /// Holds no tests yet; constructing it has no effect.
    /// </summary>
    public class ManagerTests {
        public ManagerTests() {
        }
    }
}
