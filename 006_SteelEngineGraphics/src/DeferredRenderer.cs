using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;


namespace SteelEngine.Graphics
{
    /// <summary>
    /// Deferred renderer that owns the G-buffer targets (colour, normal, depth), the light
    /// accumulation target and the combined scene target. DrawLights reads the G-buffer through
    /// GetTexture, so it must run after ResolveGBuffer. RestoreGBuffer draws sceneRT, which only
    /// DrawLights fills.
    /// </summary>
    class DeferredRenderer
    {
        /// <summary>
        /// Static, so every instance shares one sky angle. It grows by 0.001 radians per
        /// DrawSkySphere call, so the spin follows the call rate rather than elapsed time; a full
        /// turn takes about 6283 calls.
        /// </summary>
        public static float rot;
        QuadRenderComponent quadRenderer;
        Vector2 halfPixel;

        /// <summary>
        /// Vertex layout for the water grid. Field order, SizeInBytes and the element offsets must
        /// change together.
        /// </summary>
        public struct VertexMultitextured
        {
            public Vector3 Position;
            public Vector3 Normal;
            public Vector2 TextureCoordinate;
            public Vector3 Tangent;
            public Vector3 BiNormal;


            /// <summary>
            /// 14 floats of 4 bytes each gives a 56-byte stride. The element offsets 0, 12, 24, 32
            /// and 44 follow the field order above.
            /// </summary>
            public static int SizeInBytes = (3 + 3 + 2 + 3 + 3) * 4;
            public static VertexElement[] VertexElements = new VertexElement[]
                {
                    new VertexElement( 0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0 ),
                    new VertexElement( 0, sizeof(float) * 3, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0 ),
                    new VertexElement( 0, sizeof(float) * 6, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0 ),
                    new VertexElement( 0, sizeof(float) * 8, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Tangent, 0 ),
                    new VertexElement( 0, sizeof(float) * 11, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Binormal, 0 )
                };

        }
        /// <summary>
        /// Render targets we'll use for deferred lighting
        /// </summary>
        public RenderTarget2D colorRT;
        RenderTarget2D normalRT, depthRT, lightRT, sceneRT;

        /// <summary>
        /// various effecs
        /// </summary>
        Effect clearBufferEffect, directionalLightEffect, finalCombineEffect, pointLightEffect, skySphereEffect, restoreEffect;

        /// <summary>
        /// used to draw point lights
        /// </summary>
        Model sphereModel;

        /// <summary>
        /// DrawWater uses this water object and the view and projection stored alongside it.
        /// SetWater must be called before DrawWater, and again whenever the camera moves, or the
        /// water is drawn with the old camera.
        /// </summary>
        global::Graphics.Water water;
        Matrix view, projection;

        public DeferredRenderer()
        {
            quadRenderer = new QuadRenderComponent();
            
        }

        public void SetWater(global::Graphics.Water w, Matrix view, Matrix proj)
        {
            water = w;
            this.view = view;
            projection = proj;
        }
        /// <summary>
        /// Must run before any draw method, since every pass uses these targets and effects.
        /// Targets and halfPixel are sized to the back buffer at this moment and are not rebuilt if
        /// it later changes size.
        /// </summary>
        public void LoadContent(ContentManager content)
        {
            PresentationParameters pp = RenderSystem.GDeviceManager.GraphicsDevice.PresentationParameters;

            int width = pp.BackBufferWidth;
            int height = pp.BackBufferHeight;

            // Very common format to use for the color buffer is a 4-byte by-plane color format with 8 bits
            // for each red green blue and alpha channel
            SurfaceFormat colorFormat = SurfaceFormat.Color;

            // The normal buffer uses the same 8 bits per channel color format.
            SurfaceFormat normalFormat = SurfaceFormat.Color;


            colorRT = new RenderTarget2D(RenderSystem.GDeviceManager.GraphicsDevice, width, height, 1, colorFormat);
            sceneRT = new RenderTarget2D(RenderSystem.GDeviceManager.GraphicsDevice, width, height, 1, colorFormat);

            normalRT = new RenderTarget2D(RenderSystem.GDeviceManager.GraphicsDevice, width, height, 1, normalFormat);

            // The depth texture uses a single 32 bit floating point channel.
            depthRT = new RenderTarget2D(RenderSystem.GDeviceManager.GraphicsDevice, width, height, 1, SurfaceFormat.Single);

            // Light RT will be output of our deferred light pass and be input to the final combine pass
            lightRT = new RenderTarget2D(RenderSystem.GDeviceManager.GraphicsDevice, width, height, 1, colorFormat);

            // Different shaders we will need
            clearBufferEffect = content.Load<Effect>("ClearGBuffer");
            directionalLightEffect = content.Load<Effect>("DirectionalLight");
            finalCombineEffect = content.Load<Effect>("CombineFinal");
            pointLightEffect = content.Load<Effect>("PointLight");
            restoreEffect = content.Load<Effect>("RestoreGBuffer");
            skySphereEffect = content.Load<Effect>("SkySphere");

            // the sphere we will use to draw our point lights with
            sphereModel = content.Load<Model>("Models/sphere");

            
            // We use the quad render to help us render to the lighRT
            quadRenderer.LoadContent();
            // Due to how half pixel is calculated when rasterizing
            // we need to calculate an offset of 1/2 pixel in X and Y for our
            // texture lookup. We downcast to half on certain platforms for speed
            // we'll get the 1/width at full precision then pass it too the shader as a half 2
            halfPixel.X = 0.5f / RenderSystem.GDeviceManager.GraphicsDevice.PresentationParameters.BackBufferWidth;
            // For a 1280x720 back buffer this gives X = 0.5/1280 ≈ 0.00039 and Y = 0.5/720 ≈
            // 0.00069.
            halfPixel.Y = 0.5f / RenderSystem.GDeviceManager.GraphicsDevice.PresentationParameters.BackBufferHeight;
        }

        /// <summary>
        /// The first step to deferred rendering is to draw a bunch of stuff to the GBuffer
        /// </summary>
        public void SetGBuffer()
        {
            // The index is the pixel shader output slot: COLOR0 goes to colour, COLOR1 to normals
            // and COLOR2 to depth. Geometry shaders must write in this order.
            RenderSystem.GDeviceManager.GraphicsDevice.SetRenderTarget(0, colorRT);
            RenderSystem.GDeviceManager.GraphicsDevice.SetRenderTarget(1, normalRT);
            RenderSystem.GDeviceManager.GraphicsDevice.SetRenderTarget(2, depthRT);
        }

        public void ResolveGBuffer()
        {
            // The G-buffer targets must be unbound before later passes can read them with
            // GetTexture.
            RenderSystem.GDeviceManager.GraphicsDevice.SetRenderTarget(0, null);
            RenderSystem.GDeviceManager.GraphicsDevice.SetRenderTarget(1, null);
            RenderSystem.GDeviceManager.GraphicsDevice.SetRenderTarget(2, null);
        }

        /// <summary>
        /// Clear the g buffer before each run through
        /// </summary>
        public void ClearGBuffer()
        {
             // A shader pass is used instead of GraphicsDevice.Clear, which writes one colour to
             // every bound target. The quad lets each target get its own start value. Call it
             // while the G-buffer is bound, after SetGBuffer.
             clearBufferEffect.Begin();
             clearBufferEffect.Techniques[0].Passes[0].Begin();
             
             // The corners (-1,-1) to (1,1) cover the whole viewport in clip space.
             quadRenderer.Render(Vector2.One * -1, Vector2.One);

             clearBufferEffect.Techniques[0].Passes[0].End();
             clearBufferEffect.End();
       }

        //devuelve en el rendertarget 0 el color de la escena
        public void RestoreGBuffer()
        {

            // Copies the lit scene from sceneRT to the back buffer. Depth testing is on and the
            // depth texture is passed, so the restore effect has scene depth available during the
            // copy. Immediate mode draws the sprite inside the effect pass, not at End.
            RenderSystem.GDeviceManager.GraphicsDevice.SetRenderTarget(0, null);


            SpriteBatch batch = new SpriteBatch( RenderSystem.GDeviceManager.GraphicsDevice);
            batch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.None);
            RenderSystem.GDeviceManager.GraphicsDevice.RenderState.DepthBufferEnable = true;
            restoreEffect.Parameters["DepthTexture"].SetValue(depthRT.GetTexture());
            restoreEffect.Begin();
            foreach (EffectPass pass in restoreEffect.CurrentTechnique.Passes)
            {
                pass.Begin();
                batch.Draw(sceneRT.GetTexture(),Vector2.Zero, Color.White);
                pass.End();
            }

            restoreEffect.End();
            batch.End();
            batch.Dispose();
        }

        /// <summary>
        /// Shades every pixel once with a full-screen quad. InvertViewProjection lets the shader
        /// rebuild a world position from the stored depth.
        /// </summary>
        public void DrawDirectionalLight(Vector3 lightDirection, Color color, Vector3 cameraPosition, Matrix view, Matrix projection)
        {
            // Set the G Buffer parameters
            directionalLightEffect.Parameters["colorMap"].SetValue(colorRT.GetTexture());
            directionalLightEffect.Parameters["normalMap"].SetValue(normalRT.GetTexture());
            directionalLightEffect.Parameters["depthMap"].SetValue(depthRT.GetTexture());

            directionalLightEffect.Parameters["lightDirection"].SetValue(lightDirection);

            // Set the color parameter of the shader
            directionalLightEffect.Parameters["Color"].SetValue(color.ToVector3());

            // Set the position of the camera for use in computing the specular highlight
            directionalLightEffect.Parameters["cameraPosition"].SetValue(cameraPosition);

            // compute the inverse view projection so we can get world position in our shader
            directionalLightEffect.Parameters["InvertViewProjection"].SetValue(Matrix.Invert(view * projection));

            // set the half pixel value so we can correctly sample our full scene textures
            directionalLightEffect.Parameters["halfPixel"].SetValue(halfPixel);

            // directional lights are drawn with a full screen quad
            directionalLightEffect.Begin();
            directionalLightEffect.Techniques[0].Passes[0].Begin();
            quadRenderer.Render(Vector2.One * -1, Vector2.One);
            directionalLightEffect.Techniques[0].Passes[0].End();
            directionalLightEffect.End();
        }

        /// <summary>
        /// Draws a sphere scaled to lightRadius, so only pixels inside the light volume run the
        /// shader. The cull mode is changed here and always restored to counter-clockwise at the
        /// end.
        /// </summary>
        void DrawPointLight(Vector3 lightPosition, Color color, float lightRadius, float lightIntensity, Vector3 cameraPosition, Matrix view, Matrix projection)
        {
            // Set the G Buffer parameters
            pointLightEffect.Parameters["colorMap"].SetValue(colorRT.GetTexture());
            pointLightEffect.Parameters["normalMap"].SetValue(normalRT.GetTexture());
            pointLightEffect.Parameters["depthMap"].SetValue(depthRT.GetTexture());

            // Compute the light world matrix
            // scale according to light radius, and translate it to light position
            Matrix sphereWorldMatrix = Matrix.CreateScale(lightRadius) * Matrix.CreateTranslation(lightPosition);
            pointLightEffect.Parameters["World"].SetValue(sphereWorldMatrix);
            pointLightEffect.Parameters["View"].SetValue(view);
            pointLightEffect.Parameters["Projection"].SetValue(projection);

            // light position
            pointLightEffect.Parameters["lightPosition"].SetValue(lightPosition);

            // Set the color, radius and Intensity
            pointLightEffect.Parameters["Color"].SetValue(color.ToVector3());
            pointLightEffect.Parameters["lightRadius"].SetValue(lightRadius);
            pointLightEffect.Parameters["lightIntensity"].SetValue(lightIntensity);

            // Parameters used to draw a sphere
            pointLightEffect.Parameters["cameraPosition"].SetValue(cameraPosition);
            pointLightEffect.Parameters["InvertViewProjection"].SetValue(Matrix.Invert(view * projection));
            pointLightEffect.Parameters["halfPixel"].SetValue(halfPixel);

            // calculate the distance between the camera and light center
            float cameraToCenter = Vector3.Distance(cameraPosition, lightPosition);

            // if we are inside the light volume, draw the sphere's inside face
            // otherwise draw the sphere's outside face
            if (cameraToCenter < lightRadius)
                RenderSystem.GDeviceManager.GraphicsDevice.RenderState.CullMode = CullMode.CullClockwiseFace;
            else
                RenderSystem.GDeviceManager.GraphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;

            pointLightEffect.Begin();
            pointLightEffect.Techniques[0].Passes[0].Begin();
            foreach (ModelMesh mesh in sphereModel.Meshes)
            {
                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                {
                    // Each part may have its own declaration, offset and stride, so the stream is
                    // set per part.
                    RenderSystem.GDeviceManager.GraphicsDevice.VertexDeclaration = meshPart.VertexDeclaration;
                    RenderSystem.GDeviceManager.GraphicsDevice.Vertices[0].SetSource(mesh.VertexBuffer,
                        meshPart.StreamOffset, meshPart.VertexStride);
                    RenderSystem.GDeviceManager.GraphicsDevice.Indices = mesh.IndexBuffer;
                    RenderSystem.GDeviceManager.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList,
                        meshPart.BaseVertex, 0, meshPart.NumVertices,
                        meshPart.StartIndex, meshPart.PrimitiveCount);
                }
            }
            pointLightEffect.Techniques[0].Passes[0].End();
            pointLightEffect.End();

            // Set cull mode back to normal counter clockwise
            RenderSystem.GDeviceManager.GraphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
        }

        /// <summary>
        /// Accumulates every light into lightRT, then combines it with the colour buffer into
        /// sceneRT. With an empty list, lightRT stays black and the combine still runs.
        /// </summary>
        public void DrawLights(List<SceneNode> lights, Vector3 cameraPosition, Matrix view, Matrix projection)
        {
            // Prepare for rendering the light map
            RenderSystem.GDeviceManager.GraphicsDevice.SetRenderTarget(0, lightRT);
            // The target starts at zero so the One/One blend below sums only this frame's lights.
            // On an 8-bit target each channel saturates at 1.
            RenderSystem.GDeviceManager.GraphicsDevice.Clear(Color.TransparentBlack);
            RenderSystem.GDeviceManager.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            RenderSystem.GDeviceManager.GraphicsDevice.RenderState.AlphaBlendOperation = BlendFunction.Add;
            RenderSystem.GDeviceManager.GraphicsDevice.RenderState.SourceBlend = Blend.One;
            RenderSystem.GDeviceManager.GraphicsDevice.RenderState.DestinationBlend = Blend.One;
            RenderSystem.GDeviceManager.GraphicsDevice.RenderState.SeparateAlphaBlendEnabled = false;
            // Light quads and spheres must not be rejected by scene depth. Depth testing stays off
            // after this method returns, until RestoreGBuffer turns it back on.
            RenderSystem.GDeviceManager.GraphicsDevice.RenderState.DepthBufferEnable = false;

            //Primero las directionals Lights
            foreach (SceneNode node in lights)
            {
                // The exact type is compared, so subclasses of DirectionalLight or PointLight are
                // skipped. A node with a null Mo throws here.
                if (node.Mo.GetType() == typeof(DirectionalLight))
                {
                    DirectionalLight dl = (DirectionalLight)node.Mo;

                    // The node's Position is passed as the light direction vector.
                    DrawDirectionalLight(node.Position, dl.Color, cameraPosition, view, projection);
                }
            }
            //y luego las Point Lights
            foreach (SceneNode node in lights)
            {
                if (node.Mo.GetType() == typeof(PointLight))
                {
                    PointLight pl = (PointLight)node.Mo;

                    DrawPointLight(node.Position, pl.Color, pl.LightRadius, pl.LightIntensity, cameraPosition, view, projection);
                }
            }

            // Reset the alpha blending parameters to the default for next frame
            RenderSystem.GDeviceManager.GraphicsDevice.RenderState.AlphaBlendEnable = false;
            
            //combinacion final
            RenderSystem.GDeviceManager.GraphicsDevice.SetRenderTarget(0, sceneRT);

            // certain platforms define the texel to pixel slightly differently so we need to offset
            // our texture reads to assure a 1 to 1 along all platforms we must offset by 1/2 pixel in x and y (in texel space)
            // this will have no effect on other platforms for now, but will stay this way in case things change in the future
            finalCombineEffect.Parameters["colorMap"].SetValue(colorRT.GetTexture());
            finalCombineEffect.Parameters["lightMap"].SetValue(lightRT.GetTexture());
            finalCombineEffect.Parameters["halfPixel"].SetValue(halfPixel);
            finalCombineEffect.Begin();
            finalCombineEffect.Techniques[0].Passes[0].Begin();

            // because combining is a pixel shader we need to actually draw a quad on the screen
            // sometimes a quad is refered to as a full screen pass
            quadRenderer.Render(Vector2.One * -1, Vector2.One);

            finalCombineEffect.Techniques[0].Passes[0].End();
            finalCombineEffect.End();

            // Unbinding sceneRT lets RestoreGBuffer read it through GetTexture.
            RenderSystem.GDeviceManager.GraphicsDevice.SetRenderTarget(0, null);

        }


        public void DrawWater()
        {
            // Scale one and an identity quaternion leave only the translation to the water
            // position.
            Matrix world = Matrix.CreateScale(Vector3.One) * Matrix.CreateFromQuaternion(Quaternion.Identity) * Matrix.CreateTranslation(water.MyPosition);

            // Combinaciones de matrices utilizadas por los shaders
            Matrix wvp = world * view * projection;
            Matrix wv = world * view;
            Matrix ivM = Matrix.Invert(view);

            // Asignamos valores a los parámetros del Effect
            water.MyEffect.Parameters["matWorldViewProj"].SetValue(wvp);
            water.MyEffect.Parameters["matWorld"].SetValue(world);
            water.MyEffect.Parameters["matWorldView"].SetValue(wv);
            water.MyEffect.Parameters["matViewI"].SetValue(ivM);

            water.MyEffect.Parameters["fBumpHeight"].SetValue(water.BumpHeight);
            water.MyEffect.Parameters["vTextureScale"].SetValue(water.TextureScale);
            water.MyEffect.Parameters["vBumpSpeed"].SetValue(water.BumpSpeed);
            water.MyEffect.Parameters["fFresnelBias"].SetValue(water.FresnelBias);
            water.MyEffect.Parameters["fFresnelPower"].SetValue(water.FresnelPower);
            water.MyEffect.Parameters["fHDRMultiplier"].SetValue(water.HDRMultiplier);
            water.MyEffect.Parameters["vDeepColor"].SetValue(water.DeepWaterColor.ToVector4());
            water.MyEffect.Parameters["vShallowColor"].SetValue(water.ShallowWaterColor.ToVector4());
            water.MyEffect.Parameters["vReflectionColor"].SetValue(water.ReflectionColor.ToVector4());
            water.MyEffect.Parameters["fReflectionAmount"].SetValue(water.ReflectionAmount);
            water.MyEffect.Parameters["fWaterAmount"].SetValue(water.WaterAmount);
            
            water.MyEffect.Parameters["fWaveAmp"].SetValue(water.WaveAmplitude);
            water.MyEffect.Parameters["fWaveFreq"].SetValue(water.WaveFrequency);

            

            // Dibujamos el plano de agua
            RenderSystem.GDeviceManager.GraphicsDevice.Vertices[0].SetSource(water.Vb, 0, VertexMultitextured.SizeInBytes);
            RenderSystem.GDeviceManager.GraphicsDevice.Indices = water.Ib;

            // SaveState restores the render states the water passes change once End is called.
            water.MyEffect.Begin(SaveStateMode.SaveState);

            // recorremos los pases del Effect
            for (int i = 0; i < water.MyEffect.CurrentTechnique.Passes.Count; ++i)
            {
                water.MyEffect.CurrentTechnique.Passes[i].Begin();

                // Dibujamos de verdad la geometría
                RenderSystem.GDeviceManager.GraphicsDevice.DrawIndexedPrimitives(
                    PrimitiveType.TriangleList,
                    0,
                    0,
                    water.Width*water.Height,
                    0,
                    (water.Width - 1) * (water.Height - 1) * 2);

                water.MyEffect.CurrentTechnique.Passes[i].End();
            }

            water.MyEffect.End();
        }

        public void DrawSkySphere(Matrix view, Matrix projection)
        {
            rot += 0.001f;
            // The rotation and the 0.6 scale come after the view transform, so the sphere turns
            // about the camera-space Y axis.
            skySphereEffect.Parameters["ViewMatrix"].SetValue(view*Matrix.CreateRotationY(rot)*Matrix.CreateScale(0.6f));
            skySphereEffect.Parameters["ProjectionMatrix"].SetValue(projection);
            skySphereEffect.Parameters["depthMap"].SetValue(depthRT.GetTexture());
            skySphereEffect.Parameters["SkyboxTexture"].SetValue(SceneManager.currentSkySphere);


            //cambiamos el effect
            foreach (ModelMesh mesh in SceneManager.skySphere.Meshes)
                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                    meshPart.Effect = skySphereEffect;

            //dibujamos el skySphere
            foreach (ModelMesh mesh in SceneManager.skySphere.Meshes)
            {
                mesh.Draw();
            }
            // Leaves cull mode and depth writes at their defaults for whatever draws next.
            RenderSystem.GDeviceManager.GraphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
            RenderSystem.GDeviceManager.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
        }


        public RenderTarget2D ColorRT
        {
            get { return colorRT; }
            set { colorRT = value; }
        }

        public RenderTarget2D NormalRT
        {
            get { return normalRT; }
            set { normalRT = value; }
        }

        public RenderTarget2D DepthRT
        {
            get { return depthRT; }
            set { depthRT = value; }
        }

        public RenderTarget2D LightRT
        {
            get { return lightRT; }
            set { lightRT = value; }
        }
    }
}
