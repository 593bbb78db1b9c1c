using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using SteelEngine;
using Microsoft.Xna.Framework.Content;
 
 

namespace SteelEngine.Graphics
{
    /// <summary>
    /// class of an overlay container that will be used to represent overlays in the 2D managment
    /// </summary>
    public class OverlayContainer
    {

        /// <summary>
        /// childs refer to the child overlays of an overlay
        /// </summary>
        private List<OverlayContainer> childs;
        /// <summary>
        /// position refer to the position of the overlay
        /// </summary>
        private Vector2 position;
        /// <summary>
        /// width refer to the width of the overlay
        /// </summary>
        private float width;
        /// <summary>
        /// height refer to the height of the overlay
        /// </summary>
        private float height;
        /// <summary>
        /// spriteTexture refer to the texture of the overlay
        /// </summary>
        private Texture2D spriteTexture;
        /// <summary>
        /// scale refer to the scale of the overlay
        /// </summary>
        private Vector2 scale;
        /// <summary>
        /// mixedColor refer to the color of the overlay
        /// </summary>
        private Color mixedColor;
        /// <summary>
        /// isVisible refer to the visibilty of the overlay
        /// </summary>
        private bool isVisible;
        /// <summary>
        /// level refer to the importance of the overlay in the 2D managment
        /// </summary>
        private float level;
        /// <summary>
        /// texts refer to the text of the overlay
        /// </summary>
        private List<TextOverlay> texts;
        /// <summary>
        /// fonts refer to all the fonts of the texts list of an overlay
        /// </summary>
        private Dictionary<string,SpriteFont> fonts;

        /// <summary>
        /// Every constructor starts both at 1.
        /// </summary>
        private int repeatX;
        private int repeatY;




        /// <summary>
        /// Null until the first AddText call, so readers must check for null.
        /// </summary>
        public List<TextOverlay> Texts
        {
            get { return texts; }
            set { texts = value; }
        }

        /// <summary>
        /// When built by AddText, the position already includes the owning overlay's position
        /// rather than being an offset.
        /// </summary>
        public class TextOverlay
        {
            /// <summary>
            /// font refer to the font of the text
            /// </summary>
            private SpriteFont font;
            /// <summary>
            /// text refer to the text 
            /// </summary>
            private string text;
            /// <summary>
            /// position refer to the position of the text in the overlay
            /// </summary>
            private Vector2 position;
            /// <summary>
            /// color refer to the color of the text
            /// </summary>
            private Color color;

            public Color Color
            {
                get { return color; }
                set { color = value; }
            }

            public TextOverlay(SpriteFont font, string text, Vector2 position, Color color)
            {
                this.font = font;
                this.text = text;
                this.position = position;
                Color = color;
            }

            public Vector2 Position
            {
                get { return position; }
                set { position = value; }
            }

            public string Text
            {
                get { return text; }
                set { text = value; }
            }

            public SpriteFont Font
            {
                get { return font; }
                set { font = value; }
            }
        }
  
        /// <summary>
        /// constructor of the class OverlayContainer
        /// </summary>
        public OverlayContainer()
        {
            // This overload leaves scale at (0,0), every channel of mixedColor at 0, isVisible
            // false, level 0 and spriteTexture null.
            this.Childs = new List<OverlayContainer>();
            this.texts = null;
            this.fonts = new Dictionary<string, SpriteFont>();
            repeatX = 1;
            repeatY = 1;
        }

        /// <summary>
        /// constructor of the class OverlayContainer
        /// </summary>
        public OverlayContainer(Vector2 parPosition, float parWidth, float parHeight, Texture2D text)
        {
          // Scale 1, white tint, visible and level 1 are the defaults that the six-argument
          // overload builds on.
          this.Position = parPosition;
          this.Childs = new List<OverlayContainer>();
          this.Width = parWidth;
          this.Height = parHeight;
          this.spriteTexture = text;
          this.scale = new Vector2(1.0f, 1.0f);
          this.mixedColor = Color.White;
          this.isVisible = true;
          this.level = 1.0f;
          this.texts = null;
          this.fonts = new Dictionary<string, SpriteFont>();
          repeatX = 1;
          repeatY = 1;     
        }

        /// <summary>
        /// constructor of the class OverlayContainer
        /// </summary>
        public OverlayContainer(Vector2 parPosition, float parWidth, float parHeight, Texture2D text,Vector2 scale,Color mixed):this(parPosition,parWidth,parHeight,text)
        {
            // Runs after the chained constructor, so these replace its scale and white tint.
            this.scale = scale;
            this.mixedColor = mixed;
        }

        /// <summary>
        /// delarative method for init an Text
        /// </summary>
        public void AddText(ContentManager content, string font, string text,Vector2 position,Color color)
        {
            // The list is created before the font is loaded. If Load throws, Texts is left empty
            // rather than null.
            if (texts == null)
                texts = new List<TextOverlay>();
            // Fonts are cached per overlay by asset name, so each one loads once here. The default
            // string comparer is case-sensitive, so "Arial" and "arial" become two entries.
            if (fonts.ContainsKey(font))
                texts.Add(new TextOverlay(fonts[font], text, this.position + position, color));
            else
            {
                fonts.Add(font, content.Load<SpriteFont>(font));
                // In both branches the offset is added to the overlay's position at this moment,
                // so moving the overlay later leaves existing texts where they are. An overlay at
                // (100,50) with offset (10,5) puts the text at (110,55).
                texts.Add(new TextOverlay(fonts[font], text, this.position + position, color));
            }
        }
         
        /// <summary>
        /// add a child overlay of an overlay by using the child list
        /// </summary>
        public void addChild(OverlayContainer parChild)
        {
            // Accepts duplicates and null, so the same child can be added twice.
            Childs.Add(parChild);
        }

        /// <summary>
        /// delete a child overlay of an overlay by using the child list
        /// </summary>
        public bool deleteChild(OverlayContainer parChild)
        {
            // Removes only the first match and returns false when the child is absent.
            return Childs.Remove(parChild);
        }

        /// <summary>
        /// method static for get an title
        /// </summary>
        public static Rectangle GetTitleSafeArea(float percent)
        {
            // The result equals the current viewport bounds of the device, which must already
            // exist.
            return new Rectangle(RenderSystem.GDeviceManager.GraphicsDevice.Viewport.X, RenderSystem.GDeviceManager.GraphicsDevice.Viewport.Y
            , RenderSystem.GDeviceManager.GraphicsDevice.Viewport.Width, RenderSystem.GDeviceManager.GraphicsDevice.Viewport.Height);
        }

    


        public int RepeatX
        {
          get { return repeatX; }
          set { repeatX = value; }
        }

        public int RepeatY
        {
          get { return repeatY; }
          set { repeatY = value; }
        }

        /// <summary>
        /// The setter can swap in any list, including null. addChild and deleteChild act on
        /// whichever list is current.
        /// </summary>
        public List<OverlayContainer> Childs {get { return childs;} set {childs =value;}}
        public Vector2 Position {get { return position;} set {position =value;}}
        public float Width {get { return width;} set {width =value;}}
        public float Height {get { return height;} set {height =value;}}
        public Texture2D SpriteTexture { get { return spriteTexture; } set { spriteTexture = value; } }
        public Vector2 Scale { get { return scale; } set { scale = value; } }
        public Color MixedColor { get { return mixedColor; } set { mixedColor = value; } }
        public bool IsVisible { get { return isVisible; } set { isVisible = value; } }
        public float Level { get { return level; } set { level = value; } }
       

    }
  
}
