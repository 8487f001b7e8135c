/*
 * Wraps content loading and graphics-buffer creation so every asset and GPU buffer leaves a record
 * of names, counts, load time and estimated memory. The game and graphics-device-manager
 * subclasses only publish the most recently constructed instance through a static field.
 * PeldezaContentManager routes each Load call by requested type, appends the asset name to
 * per-manager and static name lists, loads through the base ContentManager, then hands the result
 * to a Process method that adds an estimated byte size. Each tally exists twice: per manager, and
 * in static GLOBAL fields shared by all managers, from which Dispose subtracts this manager's
 * counts. Static helpers create render targets and dynamic vertex and index buffers while adding
 * their estimated sizes to static counters.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using NortaLor.Source;
namespace Microsoft.Xna.Framework.Content
{
    /// <summary>
    /// Game subclass whose constructor publishes itself through the static Instance field.
    /// </summary>
    public class InternalPeldezaGame : Game
    {
        /// <summary>
        /// Overwritten by every constructor call, so when more than one instance is built it holds
        /// the last one.
        /// </summary>
        public static InternalPeldezaGame Instance;

        protected InternalPeldezaGame()
        {
            Instance = this;
        }
    }
    /// <summary>
    /// GraphicsDeviceManager subclass that records itself in a static field when constructed.
    /// </summary>
    public class InternalGraphicsDeviceManager : GraphicsDeviceManager
    {
        /// <summary>
        /// Typed as the base GraphicsDeviceManager; assigned in the constructor, so it holds the
        /// last manager built.
        /// </summary>
        public static GraphicsDeviceManager Instance;

        public InternalGraphicsDeviceManager(Game game)
            : base(game)
        {
            Instance = this;
        }
    }
    /// <summary>
    /// ContentManager that records names, counts, timing and estimated memory for every asset it
    /// loads, both for itself and across all instances.
    /// </summary>
    public class PeldezaContentManager : ContentManager
    {
        /// <summary>
        /// The MY fields count this instance; the matching static GLOBAL fields sum over all live
        /// instances.
        /// </summary>
        private int _UnknownObjectsLoadedMY = 0;
        private int _KnownObjectsLoadedMY = 0;

        private long _MemoryUsedByKnownObjectsBytesMY = 0;
        /// <summary>
        /// Byte delta of the most recent write to MemoryUsedByKnownObjectsBytesMY, set only by that
        /// property's setter.
        /// </summary>
        private long _MemoryUsedByLastObjectMY = 0;

        private static int _UnknownObjectsLoadedGLOBAL = 0;
        private static int _KnownObjectsLoadedGLOBAL = 0;

        private static long _MemoryUsedByKnownObjectsBytesGLOBAL = 0;
        /// <summary>
        /// Copied from the per-instance delta by whichever manager wrote last, so it reflects the
        /// last estimate from any manager.
        /// </summary>
        private static long _MemoryUsedByLastObjectGLOBAL = 0;

        /// <summary>
        /// Incremented by each constructor and decremented in Dispose, so it counts managers
        /// created and not yet disposed.
        /// </summary>
        private static int _ContentLoaderCount = 0;

        /// <summary>
        /// Sum of the values MicroTimer.Stop returned for each Load&lt;T&gt; call on this manager;
        /// GTotalTimeTaken sums them over all managers.
        /// </summary>
        public double TotalTimeTaken = 0;
        public static double GTotalTimeTaken = 0;

        /// <summary>
        /// All per-instance memory estimates go through this setter so that the size of each
        /// addition is kept as the last-object delta.
        /// </summary>
        private long MemoryUsedByKnownObjectsBytesMY
        {
            get { return _MemoryUsedByKnownObjectsBytesMY; }
            set
            {
                // Delta is the new total minus the old: going from 1000 to 1600 bytes stores 600
                // as the last object.
                _MemoryUsedByLastObjectMY = value - _MemoryUsedByKnownObjectsBytesMY;
                // Mirrors the delta into the static field so the GLOBAL last-object reading
                // follows the same write.
                _MemoryUsedByLastObjectGLOBAL = _MemoryUsedByLastObjectMY;
                _MemoryUsedByKnownObjectsBytesMY = value;
            }
        }
        public long UnknownObjectsLoaded
        {
            get
            {
                return _UnknownObjectsLoadedMY;
            }
        }
        public long KnownObjectsLoaded
        {
            get
            {
                return _KnownObjectsLoadedMY;

            }
        }


        /// <summary>
        /// Floating-point division, so with no known objects loaded this gives NaN (0/0) instead of
        /// throwing.
        /// </summary>
        public double MemoryUsedPerObjectAverage
        {
            get
            {
                return (double)MemoryUsedByKnownObjectsBytesMY / _KnownObjectsLoadedMY;
            }
        }
        public double MemoryUsedInMB
        {
            get
            {
                return MemoryUsedByKnownObjectsBytesMY / 1024.0 / 1024.0;
            }
        }
        public double MemoryUsedInKB
        {
            get
            {
                return MemoryUsedByKnownObjectsBytesMY / 1024.0;
            }
        }
        public long MemoryUsedInBytes
        {
            get
            {
                return MemoryUsedByKnownObjectsBytesMY;
            }
        }
        /// <summary>
        /// Reports only the last setter write; for a model that is the index bytes of its final
        /// mesh part, because ProcessModel writes twice per part.
        /// </summary>
        public double MemoryUsedByLastObjectInKB
        {
            get { return _MemoryUsedByLastObjectMY / 1024.0; }

        }
        public static long UnknownObjectsLoadedGLOBAL
        {
            get
            {
                return _UnknownObjectsLoadedGLOBAL;
            }
        }
        public static long KnownObjectsLoadedGLOBAL
        {
            get
            {
                return _KnownObjectsLoadedGLOBAL;
            }
        }

        /// <summary>
        /// Same ratio over all managers; NaN or infinity when the global known-object count is
        /// zero.
        /// </summary>
        public static double MemoryUsedPerObjectAverageGLOBAL
        {
            get
            {
                return (double)_MemoryUsedByKnownObjectsBytesGLOBAL / _KnownObjectsLoadedGLOBAL;
            }
        }
        public static double MemoryUsedInMBGLOBAL
        {
            get
            {
                return _MemoryUsedByKnownObjectsBytesGLOBAL / 1024.0 / 1024.0;
            }
        }
        public static double MemoryUsedInKBGLOBAL
        {
            get
            {
                return _MemoryUsedByKnownObjectsBytesGLOBAL / 1024.0;
            }
        }
        public static long MemoryUsedInBytesGLOBAL
        {
            get
            {
                return _MemoryUsedByKnownObjectsBytesGLOBAL;
            }
        }
        public static long ContentLoaderCount
        {
            get
            {
                return _ContentLoaderCount;
            }
        }

        public static double MemoryUsedByLastObjectInKBGLOBAL
        {
            get { return _MemoryUsedByLastObjectGLOBAL / 1024.0; }
        }

        /// <summary>
        /// Load&lt;T&gt; compares typeof(T) against these with Equals, so only exact matches count;
        /// a subclass of one of these types takes the unknown branch.
        /// </summary>
        readonly Type TypeTexture2D = typeof(Texture2D);
        readonly Type TypeTexture = typeof(Texture);
        readonly Type TypeModel = typeof(Model);
        readonly Type TypeSound = typeof(SoundEffect);
        readonly Type TypeShader = typeof(Effect);
        readonly Type TypeSpriteFont = typeof(SpriteFont);


        /// <summary>
        /// Every call appends, so an asset loaded twice appears twice; nothing in the class removes
        /// entries.
        /// </summary>
        public List<string> AllLoaded = new List<string>();
        public List<string> Texture2DLoaded = new List<string>();
        public List<string> TextureLoaded = new List<string>();
        public List<string> ModelLoaded = new List<string>();
        public List<string> SoundLoaded = new List<string>();
        public List<string> ShaderLoaded = new List<string>();
        public List<string> SpriteFontLoaded = new List<string>();
        public List<string> UnknownLoaded = new List<string>();


        /// <summary>
        /// Static counterparts filled alongside the per-instance lists, shared by all managers.
        /// </summary>
        public static List<string> GAllLoaded = new List<string>();
        public static List<string> GTexture2DLoaded = new List<string>();
        public static List<string> GTextureLoaded = new List<string>();
        public static List<string> GModelLoaded = new List<string>();
        public static List<string> GSoundLoaded = new List<string>();
        public static List<string> GShaderLoaded = new List<string>();
        public static List<string> GSpriteFontLoaded = new List<string>();
        public static List<string> GUnknownLoaded = new List<string>();
        /// <summary>
        /// GetNewRT adds one line here per render target, with its size, width, height and surface
        /// format.
        /// </summary>
        public static List<string> FeedBack = new List<string>();


        /// <summary>
        /// Estimated bytes for GPU resources made through the static helpers; counted apart from
        /// the asset memory totals.
        /// </summary>
        public static long NonManagedBytesAllocatedByRenderTargets = 0;
        public static long NonManagedBytesAllocatedByVerts = 0;
        public static long NonManagedBytesAllocatedByIndices = 0;


        public PeldezaContentManager(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            _ContentLoaderCount++;       

        }
        public PeldezaContentManager(IServiceProvider serviceProvider, string rootDirectory)
            : base(serviceProvider, rootDirectory)
        {
            _ContentLoaderCount++;  
        }

        /// <summary>
        /// Adds the estimated render-target size to the static counter and FeedBack, then
        /// constructs the target with every option passed through.
        /// </summary>
        public static RenderTarget2D GetNewRT(GraphicsDevice graphicsDevice,
                                           int width,
                                           int height,
                                           bool mipMap,
                                           SurfaceFormat surfaceFormat,
                                           DepthFormat format,
                                           int SampleCount,
                                           RenderTargetUsage in_TargetUsage)
        {

            // Colour plus depth bits per pixel; a depth format outside the table throws before
            // anything is counted or created.
            int BPP = GetBitsPerPixelByFormat(surfaceFormat);
            BPP += GetBitsPerPixelByDepthFormat(format);

            // Integer division by 8: Color (32) plus Depth24Stencil8 (32) gives 8 bytes per pixel,
            // so 1920 by 1080 adds 16,588,800; Dxt1 with no depth gives 4/8 = 0 bytes.
            NonManagedBytesAllocatedByRenderTargets += width * height * (BPP / 8);

            FeedBack.Add(string.Format("Buffer of width:{0} height:{1} format{2} and of size {3}", width, height, surfaceFormat, (width * height * (BPP / 8))));

            return new RenderTarget2D(graphicsDevice, width, height, mipMap,
                                      surfaceFormat, format, SampleCount, in_TargetUsage);
        }
        /// <summary>
        /// Same accounting as the overload above, creating the target with default sample count and
        /// usage.
        /// </summary>
        public static RenderTarget2D GetNewRT(GraphicsDevice graphicsDevice,
                                                  int width,
                                                  int height,
                                                  bool mipMap,
                                                  SurfaceFormat surfaceFormat,
                                                  DepthFormat format)
        {

            int BPP = GetBitsPerPixelByFormat(surfaceFormat);
            BPP += GetBitsPerPixelByDepthFormat(format);

            NonManagedBytesAllocatedByRenderTargets += width * height * (BPP / 8);

            FeedBack.Add(string.Format("Buffer of width:{0} height:{1} format{2} and of size {3}", width, height, surfaceFormat, (width * height * (BPP / 8))));


            return new RenderTarget2D(graphicsDevice, width, height, mipMap,
                                      surfaceFormat, format);
        }

        /// <summary>
        /// BufferSize is a vertex count, so the estimate is count times stride: 1000 vertices of
        /// 32-byte stride add 32,000 bytes.
        /// </summary>
        public static DynamicVertexBuffer CreateNewDynamicVertexBuffer(GraphicsDevice device, VertexDeclaration vertexType, int BufferSize, BufferUsage bufferUsage)
        {
            // Counted before construction, so the counter rises even if both attempts below throw.
            NonManagedBytesAllocatedByVerts += (BufferSize * vertexType.VertexStride);

            // A first attempt whose exception is swallowed; the second attempt lets its exception
            // reach the caller.
            try
            {
                return new DynamicVertexBuffer(device, vertexType, BufferSize, bufferUsage);

            }
            catch (Exception)
            {

            }

            return new DynamicVertexBuffer(device, vertexType, BufferSize, bufferUsage);

        }
        /// <summary>
        /// Subtracts VertexCount times stride, matching what CreateNewDynamicVertexBuffer added for
        /// the same count and declaration.
        /// </summary>
        public static void DisposeDynamicVertexBuffer(ref DynamicVertexBuffer in_ToDispose)
        {
            NonManagedBytesAllocatedByVerts -= (in_ToDispose.VertexCount * in_ToDispose.VertexDeclaration.VertexStride);
            try
            {
                in_ToDispose.Dispose();
                // Clears the caller's variable through the ref parameter, but only when Dispose
                // returned without throwing.
                in_ToDispose = null;

            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Creates a 16-bit dynamic index buffer and adds BufferSize times 4 bytes to the index
        /// counter.
        /// </summary>
        public static DynamicIndexBuffer CreateNewIndexVertexBuffer(int BufferSize, BufferUsage bufferUsage, GraphicsDevice device)
        {
            NonManagedBytesAllocatedByIndices += BufferSize * 4;
            return new DynamicIndexBuffer(device, IndexElementSize.SixteenBits, BufferSize, bufferUsage);

        }
        /// <summary>
        /// Subtracts IndexCount times 4, the same per-index figure the create helper adds; the
        /// caller's reference is left as it is.
        /// </summary>
        public static void  DisposeDynamicIndexBuffer (ref DynamicIndexBuffer in_ToDispose)
        {
            NonManagedBytesAllocatedByIndices -= in_ToDispose.IndexCount * 4;

            try
            {
                in_ToDispose.Dispose();

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Routes by exact requested type: known types are tallied, loaded through LoadKnownType
        /// and measured; any other type is counted as unknown and loaded through the base class.
        /// </summary>
        public override T Load<T>(string assetName)
        {
      
            // Started before any bookkeeping, so the recorded time covers list updates and size
            // estimation as well as the load.
            MicroTimer timer = new MicroTimer("", true);
            Type type = typeof(T);

            // Appended before the load, so a name is recorded even when loading throws.
            AllLoaded.Add(assetName);
            GAllLoaded.Add(assetName);
        

            T ReturnValue;

            if (type.Equals(TypeTexture2D) == true)
            {
                Texture2DLoaded.Add(assetName);
                GTexture2DLoaded.Add(assetName);
                ReturnValue = LoadKnownType<T>(assetName);
                // The as cast yields null only for a null result, and ProcessTexture2D would then
                // dereference it.
                ProcessTexture2D(ReturnValue as Texture2D);
            }
            else if (type.Equals(TypeModel) == true)
            {
                ModelLoaded.Add(assetName);
                GModelLoaded.Add(assetName);
                ReturnValue = LoadKnownType<T>(assetName);
                ProcessModel(ReturnValue as Model);
            }
            else if (type.Equals(TypeSpriteFont) == true)
            {
                SpriteFontLoaded.Add(assetName);
                GSpriteFontLoaded.Add(assetName);
                ReturnValue = LoadKnownType<T>(assetName);
                ProcessSpriteFont(ReturnValue as SpriteFont);
            }
            else if (type.Equals(TypeSound) == true)
            {
                SoundLoaded.Add(assetName);
                GSoundLoaded.Add(assetName);
                ReturnValue = LoadKnownType<T>(assetName);
                ProcessSoundEffect(ReturnValue as SoundEffect);
            }
            else if (type.Equals(TypeTexture) == true)
            {
                TextureLoaded.Add(assetName);
                GTextureLoaded.Add(assetName);
                // Tallied as a known object and listed under Texture whether or not its size can
                // be measured.
                ReturnValue = LoadKnownType<T>(assetName);
                // For Texture, the size is measured on the loaded asset when it is a Texture2D.
                if (ReturnValue is Texture2D Texture2DAsset)
                {
                    ProcessTexture2D(Texture2DAsset);
                }
            }
            else if (type.Equals(TypeShader) == true)
            {
                ShaderLoaded.Add(assetName);
                GShaderLoaded.Add(assetName);
                ReturnValue = LoadKnownType<T>(assetName);
                // Counted as known but ProcessShaderEffect adds no bytes, so effects lower the
                // per-object average.
                ProcessShaderEffect(ReturnValue as Effect);
            }
            else
            {
                UnknownLoaded.Add(assetName);
                GUnknownLoaded.Add(assetName);
                // Unknown assets add to the unknown counts only; no memory estimate is made for
                // them.
                _UnknownObjectsLoadedMY++;
                _UnknownObjectsLoadedGLOBAL++;
                ReturnValue = base.Load<T>(assetName);
            }

            // Reached only when the load succeeded; a thrown exception skips adding to both time
            // totals.
            double TimeTaken = timer.Stop(false);
            TotalTimeTaken += TimeTaken;
            GTotalTimeTaken += TimeTaken;
            return ReturnValue;
        }
        /// <summary>
        /// Increments the known counts before loading, so a failed load is still counted.
        /// </summary>
        public T LoadKnownType<T>(string assetName)
        {
            _KnownObjectsLoadedMY++;
            _KnownObjectsLoadedGLOBAL++;
            // A first attempt whose exception is dropped; the second call lets its exception
            // propagate.
            try
            {
                return base.Load<T>(assetName);
            }
            catch (Exception)
            {
            }
            return base.Load<T>(assetName);

        }
        /// <summary>
        /// Subtracts this manager's counts and bytes from the GLOBAL totals so those keep summing
        /// live managers only, then resets its own counts.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _UnknownObjectsLoadedGLOBAL -= _UnknownObjectsLoadedMY;
            _KnownObjectsLoadedGLOBAL -= _KnownObjectsLoadedMY;
            _MemoryUsedByKnownObjectsBytesGLOBAL -= _MemoryUsedByKnownObjectsBytesMY;

            // The per-instance byte total and the name lists are left as they are.
            _UnknownObjectsLoadedMY = 0;
            _KnownObjectsLoadedMY = 0;

            _ContentLoaderCount--;

            base.Dispose(disposing);
        }
        /// <summary>
        /// Unlike the other typed loaders, returns null when loading throws instead of propagating
        /// the exception.
        /// </summary>
        public Texture2D LoadTexture2D(string ContentNameAndPath)
        {
            Texture2DLoaded.Add(ContentNameAndPath);
            GTexture2DLoaded.Add(ContentNameAndPath);
            Texture2D NewTexture = null;
            try
            {
                NewTexture = LoadKnownType<Texture2D>(ContentNameAndPath);
            }
            catch (Exception)
            {
                return null;
            }

            if (NewTexture != null)
            {
                ProcessTexture2D(NewTexture);
            }

            return NewTexture;

        }
        /// <summary>
        /// Typed entry point following the same path as the Model branch of Load&lt;T&gt;, without
        /// timing or the AllLoaded list.
        /// </summary>
        public Model LoadModel(string ContentNameAndPath)
        {
            ModelLoaded.Add(ContentNameAndPath);
            GModelLoaded.Add(ContentNameAndPath);
            Model newModel = LoadKnownType<Model>(ContentNameAndPath);
            ProcessModel(newModel);

            return newModel;
        }
        public SoundEffect LoadSoundEffect(string ContentNameAndPath)
        {
            SoundLoaded.Add(ContentNameAndPath);
            GSoundLoaded.Add(ContentNameAndPath);
            SoundEffect newSoundEffect = LoadKnownType<SoundEffect>(ContentNameAndPath);
            ProcessSoundEffect(newSoundEffect);

            return newSoundEffect;

        }


        /// <summary>
        /// Lists the name, loads through LoadKnownType and adds the estimated atlas size; no timing
        /// is recorded.
        /// </summary>
        public SpriteFont LoadSpriteFont(string ContentNameAndPath)
        {
            SpriteFontLoaded.Add(ContentNameAndPath);
            GSpriteFontLoaded.Add(ContentNameAndPath);
            SpriteFont newSpriteFont = LoadKnownType<SpriteFont>(ContentNameAndPath);
            ProcessSpriteFont(newSpriteFont);

            return newSpriteFont;
        }
        /// <summary>
        /// Recorded and counted like other known types, but contributes no bytes.
        /// </summary>
        public Effect LoadShaderEffect(string ContentNameAndPath)
        {
            ShaderLoaded.Add(ContentNameAndPath);
            GShaderLoaded.Add(ContentNameAndPath);
            Effect newEffect = LoadKnownType<Effect>(ContentNameAndPath);
            ProcessShaderEffect(newEffect);

            return newEffect;

        }

        /// <summary>
        /// Estimates bytes from format, width and height: a 256 by 256 Color texture is 32 * 65536
        /// / 8 = 262,144 bytes.
        /// </summary>
        public void ProcessTexture2D(Texture2D in_Asset)
        {
            int BitsPerPixel = GetBitsPerPixelByFormat(in_Asset.Format);
            // The multiplication runs in int before dividing by 8.0, and a format mapped to -1
            // gives a negative estimate.
            double In_Bytes = BitsPerPixel * (in_Asset.Width * in_Asset.Height) / 8.0;

            // Any texture with more than one level gets the full chain estimated as a third extra:
            // 262,144 becomes 349,525.
            if (in_Asset.LevelCount > 1)
            {
                //mipmap==true
                MemoryUsedByKnownObjectsBytesMY += (long)(In_Bytes * 1.3333333);
                _MemoryUsedByKnownObjectsBytesGLOBAL += (long)(In_Bytes * 1.3333333);
            }
            else
            {
                //mipmap==false
                MemoryUsedByKnownObjectsBytesMY += (long)In_Bytes;
                _MemoryUsedByKnownObjectsBytesGLOBAL += (long)In_Bytes;
            }
        }
        /// <summary>
        /// Sums vertex bytes (stride times count) and index bytes (count times element size) over
        /// every part of every mesh.
        /// </summary>
        public void ProcessModel(Model in_Asset)
        {
            foreach (ModelMesh mesh in in_Asset.Meshes)
            {
                foreach (var item in mesh.MeshParts)
                {
                    int VertStrideSize = item.VertexBuffer.VertexDeclaration.VertexStride;
                    int VertCounts = item.VertexBuffer.VertexCount;
                    IndexElementSize IndexStrideSize = item.IndexBuffer.IndexElementSize;
                    int IndexCounts = item.IndexBuffer.IndexCount;

                    long VertBytes = VertStrideSize * VertCounts;

                    if (IndexStrideSize == IndexElementSize.ThirtyTwoBits)
                    {
                        // IndexCounts is reused to hold bytes: 300 indices become 1200 bytes at 32
                        // bits, or 600 at 16 bits.
                        IndexCounts *= 4;
                    }
                    else if (IndexStrideSize == IndexElementSize.SixteenBits)
                    {
                        IndexCounts *= 2;
                    }

                    // Two separate setter writes per part, so the last-object delta ends as the
                    // index bytes of the final part.
                    MemoryUsedByKnownObjectsBytesMY += VertBytes;
                    _MemoryUsedByKnownObjectsBytesGLOBAL += VertBytes;

                    MemoryUsedByKnownObjectsBytesMY += IndexCounts;
                    _MemoryUsedByKnownObjectsBytesGLOBAL += IndexCounts;
                }
            }

        }
        /// <summary>
        /// Estimates 16 KB per whole second of duration; the int cast truncates, so a clip under
        /// one second adds nothing and 2.9 seconds adds 32,768.
        /// </summary>
        public void ProcessSoundEffect(SoundEffect in_Asset)
        {
            MemoryUsedByKnownObjectsBytesMY += ((int)(in_Asset.Duration.TotalSeconds) * 16 * 1024);
            _MemoryUsedByKnownObjectsBytesGLOBAL += ((int)(in_Asset.Duration.TotalSeconds) * 16 * 1024);
        }
        /// <summary>
        /// Estimates the glyph atlas by measuring all characters as a single line, then reshaping
        /// that strip into rows and adding padding.
        /// </summary>
        public void ProcessSpriteFont(SpriteFont in_Asset)
        {
            string characters = "";
            foreach (char item in in_Asset.Characters)
            {
                characters += item;
            }

            // Width and height of all characters laid end to end in one line.
            Vector2 sizeOfCharacters = in_Asset.MeasureString(characters);

            // Half the square root of the character count: 100 characters give 10 / 2 = 5.
            double CharCountRoot = in_Asset.Characters.Count;
            CharCountRoot = Math.Sqrt(CharCountRoot);
            CharCountRoot = CharCountRoot / 2.0;

            // With 100 characters: RowCount = round(5) + 1 = 6 and CharInRowCount = (int)(100 / 5
            // - 3) = 17.
            int RowCount = (int)(Math.Round(CharCountRoot) + 1);
            int CharInRowCount = (int)(in_Asset.Characters.Count / CharCountRoot - 3);

            // Splits the single-line width across the rows and multiplies the height by them:
            // width / 6 and height * 6 in the example.
            sizeOfCharacters.X = sizeOfCharacters.X / (RowCount);
            sizeOfCharacters.Y = sizeOfCharacters.Y * (RowCount);

            // Raised to 7 and 18, the padding added next becomes 180 by 56 pixels.
            RowCount++;
            CharInRowCount++;

            sizeOfCharacters += new Vector2(10 * CharInRowCount, 8 * RowCount);

            // Four bytes per pixel of the padded area.
            long BytesTaken = (long)(sizeOfCharacters.X * sizeOfCharacters.Y * 4);

            MemoryUsedByKnownObjectsBytesMY += BytesTaken;
            _MemoryUsedByKnownObjectsBytesGLOBAL += BytesTaken;
        }
        /// <summary>
        /// Intentionally empty, so loading an effect records nothing in the byte totals.
        /// </summary>
        public void ProcessShaderEffect(Effect in_Asset)
        {
            //We cannot process shaders because they conatin nothing, just technique and pass
        }

        /// <summary>
        /// Maps a depth format to bits per pixel; a format not listed throws
        /// ArgumentOutOfRangeException, which stops GetNewRT before it creates anything.
        /// </summary>
        static int GetBitsPerPixelByDepthFormat(DepthFormat Format)
        {
            int Returnvalue = -1;

            switch (Format)
            {
                case DepthFormat.None:
                    Returnvalue = 0;
                    break;
                case DepthFormat.Depth16:
                    Returnvalue = 16;
                    break;
                case DepthFormat.Depth24:
                    Returnvalue = 24;
                    break;
                case DepthFormat.Depth24Stencil8:
                    Returnvalue = 32;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Format");

            }

            return Returnvalue;
        }

        /// <summary>
        /// Maps a surface format to bits per pixel, with block-compressed formats given their
        /// average rate; formats not listed return -1 instead of throwing.
        /// </summary>
        static int GetBitsPerPixelByFormat(SurfaceFormat Format)
        {
            int Returnvalue = -1;

            switch (Format)
            {
                case SurfaceFormat.Alpha8:
                    Returnvalue = 8;
                    break;
                case SurfaceFormat.Bgr565:
                    Returnvalue = 16;
                    break;
                case SurfaceFormat.Bgra4444:
                    Returnvalue = 16;
                    break;
                case SurfaceFormat.Bgra5551:
                    Returnvalue = 16;
                    break;
                case SurfaceFormat.Color:
                    Returnvalue = 32;
                    break;
                case SurfaceFormat.Dxt1:
                    // Four bits per pixel, so GetNewRT's integer division by 8 counts a Dxt1
                    // target with no depth as zero bytes.
                    Returnvalue = 4;
                    break;
                case SurfaceFormat.Dxt3:
                    Returnvalue = 8;
                    break;
                case SurfaceFormat.Dxt5:
                    Returnvalue = 8;
                    break;
                case SurfaceFormat.HalfSingle:
                    Returnvalue = 16;
                    break;
                case SurfaceFormat.HalfVector2:
                    Returnvalue = 32;
                    break;
                case SurfaceFormat.HalfVector4:
                    Returnvalue = 64;
                    break;
                case SurfaceFormat.HdrBlendable:
                    Returnvalue = 32;
                    break;
                case SurfaceFormat.NormalizedByte2:
                    Returnvalue = 16;
                    break;
                case SurfaceFormat.NormalizedByte4:
                    Returnvalue = 32;
                    break;
                case SurfaceFormat.Rg32:
                    Returnvalue = 32;
                    break;
                case SurfaceFormat.Rgba1010102:
                    Returnvalue = 32;
                    break;
                case SurfaceFormat.Rgba64:
                    Returnvalue = 64;
                    break;
                case SurfaceFormat.Single:
                    Returnvalue = 32;
                    break;
                case SurfaceFormat.Vector2:
                    Returnvalue = 64;
                    break;
                case SurfaceFormat.Vector4:
                    Returnvalue = 128;
                    break;
                default:
                    Returnvalue = -1;
                    break;

            }

            return Returnvalue;
        }
    }

}
