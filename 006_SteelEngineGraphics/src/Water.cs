using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SteelEngine.Graphics;

namespace Graphics
{
    /// <summary>
    /// A flat grid of Width by Height vertices, cellSize apart in X and Z, drawn with the water
    /// effect. The effect raises the waves from the time Update advances and reflects the
    /// environment cube texture. DeferredRenderer.DrawWater does the drawing.
    /// </summary>
    public class Water
    {
        public Vector3 Position;

        public Effect MyEffect;
        public VertexBuffer Vb;
        public IndexBuffer Ib;
        public int Width;
        public int Height;

        public float BumpHeight;
        public Vector2 TextureScale;
        public Vector2 BumpSpeed;
        public float FresnelBias;
        public float FresnelPower;
        public float HDRMultiplier;
        public Color DeepWaterColor;
        public Color ShallowWaterColor;
        public Color ReflectionColor;
        public float ReflectionAmount;
        public float WaterAmount;
        public float WaveAmplitude;
        public float WaveFrequency;

        private float cellSize;
        private string textureName;
        private TextureCube envMap;
        private Texture2D bumpMap;
        private VertexDeclaration vertexDeclaration;
        private float time;

        /// <summary>
        /// The game is not kept: the device comes from RenderSystem, as for the other shapes.
        /// </summary>
        public Water(Game game, string parTextureName)
        {
            textureName = parTextureName;
            Width = 128;
            Height = 64;
            cellSize = 10f;
        }

        /// <summary>
        /// DeferredRenderer.DrawWater reads the position under this name.
        /// </summary>
        public Vector3 MyPosition
        {
            get { return Position; }
        }

        /// <summary>
        /// Calm, blue, half reflecting water.
        /// </summary>
        public void SetDefault()
        {
            BumpHeight = 0.5f;
            TextureScale = new Vector2(4f, 4f);
            BumpSpeed = new Vector2(0f, 0.05f);
            FresnelBias = 0.025f;
            FresnelPower = 1f;
            HDRMultiplier = 1f;
            DeepWaterColor = new Color(0, 40, 100, 255);
            ShallowWaterColor = new Color(0, 120, 160, 255);
            ReflectionColor = Color.White;
            ReflectionAmount = 0.5f;
            WaterAmount = 0.5f;
            WaveAmplitude = 0.5f;
            WaveFrequency = 0.1f;
        }

        /// <summary>
        /// Builds the grid and loads the effect, the bump map and the environment texture.
        /// </summary>
        public void LoadContent(ContentManager content)
        {
            GraphicsDevice device = RenderSystem.GDeviceManager.GraphicsDevice;

            DeferredRenderer.VertexMultitextured[] vertices = new DeferredRenderer.VertexMultitextured[Width * Height];
            for (int z = 0; z < Height; z++)
            {
                for (int x = 0; x < Width; x++)
                {
                    int i = x + z * Width;
                    vertices[i].Position = new Vector3(x * cellSize, 0, z * cellSize);
                    vertices[i].Normal = Vector3.Up;
                    vertices[i].TextureCoordinate = new Vector2((float)x / (Width - 1), (float)z / (Height - 1));
                    vertices[i].Tangent = new Vector3(1, 0, 0);
                    vertices[i].BiNormal = new Vector3(0, 0, 1);
                }
            }
            Vb = new VertexBuffer(device, typeof(DeferredRenderer.VertexMultitextured), Width * Height, BufferUsage.WriteOnly);
            Vb.SetData(vertices);

            // Two triangles per cell.
            int[] indexes = new int[(Width - 1) * (Height - 1) * 6];
            int next = 0;
            for (int z = 0; z < Height - 1; z++)
            {
                for (int x = 0; x < Width - 1; x++)
                {
                    int i = x + z * Width;
                    indexes[next++] = i;
                    indexes[next++] = i + Width;
                    indexes[next++] = i + 1;
                    indexes[next++] = i + 1;
                    indexes[next++] = i + Width;
                    indexes[next++] = i + Width + 1;
                }
            }
            Ib = new IndexBuffer(device, typeof(int), indexes.Length, BufferUsage.WriteOnly);
            Ib.SetData(indexes);

            vertexDeclaration = new VertexDeclaration(device, DeferredRenderer.VertexMultitextured.VertexElements);

            MyEffect = content.Load<Effect>("Water");
            bumpMap = content.Load<Texture2D>("textures/waterbump");
            MyEffect.Parameters["tNormalMap"].SetValue(bumpMap);
            changeTexture(textureName, content);
        }

        /// <summary>
        /// Swaps the environment cube the water reflects.
        /// </summary>
        public void changeTexture(string parTextureName, ContentManager content)
        {
            textureName = parTextureName;
            envMap = content.Load<TextureCube>(textureName);
            MyEffect.Parameters["tEnvMap"].SetValue(envMap);
        }

        /// <summary>
        /// Advances the time the waves and the bump scrolling follow.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            time += (float)gameTime.ElapsedGameTime.TotalSeconds;
        }

        public void Translate(Vector3 v)
        {
            Position += v;
        }

        public void Draw(GameTime gameTime, Matrix view, Matrix projection)
        {
            MyEffect.Parameters["fTime"].SetValue(time);
            RenderSystem.GDeviceManager.GraphicsDevice.VertexDeclaration = vertexDeclaration;
            DeferredRenderer renderer = GraphicsEngine.GetInstance().Renderer.DefRender;
            renderer.SetWater(this, view, projection);
            renderer.DrawWater();
        }
    }
}
