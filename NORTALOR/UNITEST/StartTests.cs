/*
 * Checks what the single frame run by TestInput left behind: the placeholder loaded through the
 * game's PeldezaContentManager, the main window registered and open, and the singletons pointing
 * at this game and its device.
 */
namespace NORTALOR.UNITEST {
    using Microsoft.Xna.Framework.Content;
    using Xunit;

    public class StartTests {
        [Fact]
        public void GameLoadsPlaceholderAndOpensItsWindow() {
            PeldezaContentManager l_content = (PeldezaContentManager)TestInput.Game.Content;

            Assert.Contains("Blank", l_content.Texture2DLoaded);
            Assert.True(l_content.MemoryUsedInBytes > 0);
            // StartedMenus is used because Reset in other tests replaces MenuManager.GET.
            Assert.Contains(TestInput.Game.MainWindow, TestInput.StartedMenus.GameWindows);
            Assert.True(TestInput.Game.MainWindow.GetIsOpen);
            Assert.Same(TestInput.Game, InternalPeldezaGame.Instance);
            Assert.Same(TestInput.Game.GraphicsDevice, InternalGraphicsDeviceManager.Instance.GraphicsDevice);
        }
    }
}
