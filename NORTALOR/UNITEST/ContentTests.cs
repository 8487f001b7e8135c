/*
 * Exercises PeldezaContentManager's bookkeeping: per-loader and global load time, per-type name
 * lists, known and unknown object counts, byte estimates, how failed loads are counted, what
 * Dispose takes out of the global figures, and the static tallies for render targets and dynamic
 * buffers. Each test has its own loader on the game's services and the "Content" folder, but the
 * global figures are shared statics. For that reason tests compare against readings taken before
 * they act rather than against fixed totals. Assets are the built "Blank" placeholder plus
 * textures, models, fonts, sounds and effects made on the graphics device at run time.
 */
namespace NORTALOR.UNITEST {
    using System;
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Xunit;

    /// <summary>
    /// PeldezaContentManager over the game's built placeholder (32x32 Color, 4096 bytes), and over
    /// content made at run time where the pipeline here cannot build it.
    /// </summary>
    public class ContentTests : IDisposable {
        /// <summary>
        /// xUnit makes a new instance of this class for each test, so each test starts with an
        /// empty loader of its own.
        /// </summary>
        private readonly PeldezaContentManager Loader = new PeldezaContentManager(TestInput.Game.Services, "Content");
        private readonly GraphicsDevice Device = TestInput.Game.GraphicsDevice;

        /// <summary>
        /// xUnit calls this after each test, so the loader's share is taken back out of the global
        /// figures even when the test fails.
        /// </summary>
        public void Dispose() {
            Loader.Dispose();
        }

        [Fact]
        public void LoadAddsItsTimeToBothTotals() {
            // Read first because other tests and the game's own loader have already added to the
            // global total.
            double l_globalBefore = PeldezaContentManager.GTotalTimeTaken;

            Loader.Load<Texture2D>("Blank");

            Assert.True(Loader.TotalTimeTaken > 0);
            // The global total must grow by exactly this loader's time, compared to six decimal
            // places so that floating-point rounding does not fail the check.
            Assert.Equal(l_globalBefore + Loader.TotalTimeTaken, PeldezaContentManager.GTotalTimeTaken, 6);
        }

        [Fact]
        public void LoadSortsByTypeCountsAndEstimatesMemory() {
            long l_globalBytes = PeldezaContentManager.MemoryUsedInBytesGLOBAL;
            long l_globalKnown = PeldezaContentManager.KnownObjectsLoadedGLOBAL;

            // The placeholder's 4096 bytes show up in this loader, as 4 in the last-object KB
            // figure, and in the global byte total, and its name goes into the static Texture2D
            // list.
            Loader.Load<Texture2D>("Blank");
            Assert.Contains("Blank", PeldezaContentManager.GTexture2DLoaded);
            Assert.Equal(4096, Loader.MemoryUsedInBytes);
            Assert.Equal(4, Loader.MemoryUsedByLastObjectInKB);
            Assert.Equal(l_globalBytes + 4096, PeldezaContentManager.MemoryUsedInBytesGLOBAL);

            // A second loader starts with its own empty counts and lists, even though Loader has
            // already loaded "Blank".
            using (PeldezaContentManager l_other = new PeldezaContentManager(TestInput.Game.Services, "Content")) {
                // Asking for the base Texture type still returns the Texture2D, but the name is
                // filed under TextureLoaded and not Texture2DLoaded, so the lists follow the type
                // argument and not the loaded object's type.
                Assert.IsAssignableFrom<Texture2D>(l_other.Load<Texture>("Blank"));
                Assert.Equal(new[] { "Blank" }, l_other.TextureLoaded);
                Assert.Empty(l_other.Texture2DLoaded);
                Assert.Equal(1, l_other.KnownObjectsLoaded);
                Assert.Equal(4096, l_other.MemoryUsedInBytes);
            }

            // Asking for object is filed as unknown even though a Texture2D comes back, and
            // AllLoaded holds "Blank" once per call.
            Assert.IsAssignableFrom<Texture2D>(Loader.Load<object>("Blank"));
            Assert.Equal(new[] { "Blank" }, Loader.UnknownLoaded);
            Assert.Equal(1, Loader.UnknownObjectsLoaded);
            Assert.Equal(1, Loader.KnownObjectsLoaded);
            Assert.Equal(new[] { "Blank", "Blank" }, Loader.AllLoaded);
            Assert.Equal(4096, Loader.MemoryUsedPerObjectAverage);
            // Only the typed load counts toward the global known objects, so the rise is one and
            // not two.
            Assert.Equal(l_globalKnown + 1, PeldezaContentManager.KnownObjectsLoadedGLOBAL);
        }

        [Fact]
        public void MissingAssetsThrowAfterCountingAndLoadTexture2DAnswersNull() {
            // The failed load throws yet is still counted as a known object, so the count is taken
            // whether or not the load succeeds.
            Assert.Throws<ContentLoadException>(() => Loader.Load<Texture2D>("Missing"));
            Assert.Equal(1, Loader.KnownObjectsLoaded);
            // LoadTexture2D answers null for a missing asset instead of throwing, and the byte
            // figure stays at the placeholder's 4096, so failures add no memory.
            Assert.Null(Loader.LoadTexture2D("Missing"));
            Assert.NotNull(Loader.LoadTexture2D("Blank"));
            Assert.Equal(4096, Loader.MemoryUsedInBytes);

            // These typed loaders do throw, but each still adds the name to its own list, and 1 +
            // 1 + 1 + 4 loads give the seven known objects.
            Assert.Throws<ContentLoadException>(() => Loader.LoadModel("MissingModel"));
            Assert.Throws<ContentLoadException>(() => Loader.LoadSoundEffect("MissingSound"));
            Assert.Throws<ContentLoadException>(() => Loader.LoadSpriteFont("MissingFont"));
            Assert.Throws<ContentLoadException>(() => Loader.LoadShaderEffect("MissingEffect"));
            Assert.Equal(new[] { "MissingModel" }, Loader.ModelLoaded);
            Assert.Equal(new[] { "MissingSound" }, Loader.SoundLoaded);
            Assert.Equal(new[] { "MissingFont" }, Loader.SpriteFontLoaded);
            Assert.Equal(new[] { "MissingEffect" }, Loader.ShaderLoaded);
            Assert.Equal(7, Loader.KnownObjectsLoaded);
        }

        [Fact]
        public void MemoryEstimatesPerType() {
            // Local helper giving this loader's byte growth across one Process call, so earlier
            // calls in the test do not affect the figure.
            long Added(Action in_Process) {
                long l_before = Loader.MemoryUsedInBytes;
                in_Process();
                return Loader.MemoryUsedInBytes - l_before;
            }

            // One Color level is 64 * 64 * 4 = 16384 bytes, and with mipmaps the expected figure
            // is a third more, 16384 * 4 / 3 cut to 21845.
            Assert.Equal(16384, Added(() => Loader.ProcessTexture2D(new Texture2D(Device, 64, 64, false, SurfaceFormat.Color))));
            Assert.Equal(21845, Added(() => Loader.ProcessTexture2D(new Texture2D(Device, 64, 64, true, SurfaceFormat.Color))));

            // 10 vertices of 16 bytes, and 30 indices of 2 and of 4 bytes.
            VertexBuffer l_vertices = new VertexBuffer(Device, VertexPositionColor.VertexDeclaration, 10, BufferUsage.None);
            // Both parts share one vertex buffer and each part counts it: 160 + 30 * 2 for the
            // 16-bit part and 160 + 30 * 4 for the 32-bit one.
            ModelMeshPart l_short = new ModelMeshPart { VertexBuffer = l_vertices,
                                                        IndexBuffer = new IndexBuffer(Device, IndexElementSize.SixteenBits, 30, BufferUsage.None) };
            ModelMeshPart l_long = new ModelMeshPart { VertexBuffer = l_vertices,
                                                       IndexBuffer = new IndexBuffer(Device, IndexElementSize.ThirtyTwoBits, 30, BufferUsage.None) };
            Model l_model = new Model(Device, new List<ModelBone> { new ModelBone() },
                                      new List<ModelMesh> { new ModelMesh(Device, new List<ModelMeshPart> { l_short, l_long }) });
            Assert.Equal(160 + 60 + 160 + 120, Added(() => Loader.ProcessModel(l_model)));

            // Four 2x4 glyphs: one line 8x4, spread over 2 rows and padded to 24x32, 4 bytes a pixel.
            List<Rectangle> l_glyphs = new List<Rectangle>();
            // Each kerning entry's middle value, 2, matches the glyph width.
            List<Vector3> l_kerning = new List<Vector3>();
            for (int i = 0; i < 4; i++) {
                l_glyphs.Add(new Rectangle(0, 0, 2, 4));
                l_kerning.Add(new Vector3(0, 2, 0));
            }
            // The font's own texture is only 8x4, yet the expected figure is the padded 24x32
            // layout and not the texture's size.
            SpriteFont l_font = new SpriteFont(new Texture2D(Device, 8, 4), l_glyphs, l_glyphs, new List<char> { 'a', 'b', 'c', 'd' }, 4, 0,
                                               l_kerning, null);
            Assert.Equal(24 * 32 * 4, Added(() => Loader.ProcessSpriteFont(l_font)));

            // 16-bit mono at 8000 Hz: 16000 bytes a second.
            Assert.Equal(0, Added(() => Loader.ProcessSoundEffect(new SoundEffect(new byte[8000], 8000, AudioChannels.Mono))));
            // Half a second of data adds nothing, while 30000 bytes, under two seconds of sound,
            // adds 16384, so the sound figure is not simply the buffer length.
            Assert.Equal(16384, Added(() => Loader.ProcessSoundEffect(new SoundEffect(new byte[30000], 8000, AudioChannels.Mono))));

            // An effect adds no bytes to the estimate.
            Assert.Equal(0, Added(() => Loader.ProcessShaderEffect(new BasicEffect(Device))));
        }

        [Fact]
        public void DisposeTakesTheLoadersShareOutOfTheGlobalFigures() {
            // The global figures are read before loading so the test can check that they return to
            // exactly these values.
            long l_loaders = PeldezaContentManager.ContentLoaderCount;
            long l_globalBytes = PeldezaContentManager.MemoryUsedInBytesGLOBAL;
            long l_globalKnown = PeldezaContentManager.KnownObjectsLoadedGLOBAL;
            long l_globalUnknown = PeldezaContentManager.UnknownObjectsLoadedGLOBAL;
            Loader.Load<Texture2D>("Blank");
            Loader.Load<object>("Blank");

            // Dispose must subtract this loader's bytes and its known and unknown counts from the
            // global figures, and lower the live-loader count by one.
            Loader.Dispose();

            Assert.Equal(l_loaders - 1, PeldezaContentManager.ContentLoaderCount);
            Assert.Equal(l_globalBytes, PeldezaContentManager.MemoryUsedInBytesGLOBAL);
            Assert.Equal(l_globalKnown, PeldezaContentManager.KnownObjectsLoadedGLOBAL);
            Assert.Equal(l_globalUnknown, PeldezaContentManager.UnknownObjectsLoadedGLOBAL);
        }

        [Fact]
        public void GpuTalliesForRenderTargetsAndBuffers() {
            // The render-target tally is static and global, so it is read before allocating.
            long l_targets = PeldezaContentManager.NonManagedBytesAllocatedByRenderTargets;
            // Color with Depth24 is 56 bits, counted as 7 bytes a pixel.
            PeldezaContentManager.GetNewRT(Device, 64, 32, false, SurfaceFormat.Color, DepthFormat.Depth24, 0,
                                           RenderTargetUsage.DiscardContents).Dispose();
            // The second target has no depth buffer, so it costs 4 bytes a pixel: 64 * 32 * 4 =
            // 8192, the size the last feedback line reports. Disposing the targets directly does
            // not lower the tally.
            PeldezaContentManager.GetNewRT(Device, 64, 32, false, SurfaceFormat.Color, DepthFormat.None).Dispose();
            Assert.Equal(l_targets + 64 * 32 * 7 + 64 * 32 * 4, PeldezaContentManager.NonManagedBytesAllocatedByRenderTargets);
            Assert.Equal("Buffer of width:64 height:32 formatColor and of size 8192", PeldezaContentManager.FeedBack[^1]);
            // An unknown depth format throws before anything is added, so the tally is still 64 *
            // 32 * (7 + 4).
            Assert.Throws<ArgumentOutOfRangeException>(() => PeldezaContentManager.GetNewRT(Device, 64, 32, false, SurfaceFormat.Color,
                                                                                               (DepthFormat)99));
            Assert.Equal(l_targets + 64 * 32 * 11, PeldezaContentManager.NonManagedBytesAllocatedByRenderTargets);

            long l_verts = PeldezaContentManager.NonManagedBytesAllocatedByVerts;
            // 10 vertices of 16 bytes add 160 to the vertex tally. DisposeDynamicVertexBuffer
            // takes them off again and nulls the caller's reference.
            DynamicVertexBuffer l_vertexBuffer = PeldezaContentManager.CreateNewDynamicVertexBuffer(Device, VertexPositionColor.VertexDeclaration,
                                                                                                   10, BufferUsage.WriteOnly);
            Assert.Equal(l_verts + 160, PeldezaContentManager.NonManagedBytesAllocatedByVerts);
            PeldezaContentManager.DisposeDynamicVertexBuffer(ref l_vertexBuffer);
            Assert.Null(l_vertexBuffer);
            Assert.Equal(l_verts, PeldezaContentManager.NonManagedBytesAllocatedByVerts);

            long l_indices = PeldezaContentManager.NonManagedBytesAllocatedByIndices;
            // 30 indices are counted at 4 bytes each, 120 bytes, and DisposeDynamicIndexBuffer
            // removes them again.
            DynamicIndexBuffer l_indexBuffer = PeldezaContentManager.CreateNewIndexVertexBuffer(30, BufferUsage.WriteOnly, Device);
            Assert.Equal(l_indices + 120, PeldezaContentManager.NonManagedBytesAllocatedByIndices);
            PeldezaContentManager.DisposeDynamicIndexBuffer(ref l_indexBuffer);
            Assert.Equal(l_indices, PeldezaContentManager.NonManagedBytesAllocatedByIndices);
        }
    }
}
