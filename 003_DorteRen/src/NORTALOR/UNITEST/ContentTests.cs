namespace NORTALOR.UNITEST {
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Xunit;

    public class ContentTests {
        private static PeldezaContentManager NewLoader() {
            return new PeldezaContentManager(TestInput.Game.Services, "Content");
        }

        [Fact]
        public void LoadAddsItsTimeToBothTotals() {
            PeldezaContentManager l_loader = NewLoader();
            double l_globalBefore = PeldezaContentManager.GTotalTimeTaken;

            l_loader.Load<Texture2D>("Blank");

            Assert.True(l_loader.TotalTimeTaken > 0);
            Assert.Equal(l_globalBefore + l_loader.TotalTimeTaken, PeldezaContentManager.GTotalTimeTaken, 6);
            l_loader.Dispose();
        }
    }
}
