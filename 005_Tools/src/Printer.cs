/*
 * Collects debug text lines and draws them once per frame as a red overlay at the top-left of the
 * screen, through one shared instance. The first GetInstance call with a device and content
 * manager creates the batch and font. Print buffers lines only while printing is closed,
 * Synchronize opens it, and Draw renders the buffer, empties it and closes printing again.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Tools
{
    public class Printer
    {
        #region Fields
        static Printer instance = null;
        protected SpriteFont debugFont_ = null;
        protected SpriteBatch debugBatch_ = null;
        protected StringBuilder msg_ = new StringBuilder();
        protected bool canPrint = false;
        #endregion

        #region Constructors
        private Printer(GraphicsDevice graphics, ContentManager content)
        {
            if (debugBatch_ == null) debugBatch_ = new SpriteBatch(graphics);
            if (debugFont_ == null) debugFont_ = content.Load<SpriteFont>(@"Fonts//DebugFont");
        }
        #endregion

        #region Methods
        public static Printer GetInstance(GraphicsDevice graphics, ContentManager content)
        {
            if (instance == null)
                instance = new Printer(graphics, content);
            return instance;
        }

        /// <summary>
        /// Returns null until the overload taking a device and content manager has run.
        /// </summary>
        public static Printer GetInstance()
        {
            return instance;
        }

        public void Synchronize()
        {
            canPrint = true;
        }

        public void Draw()
        {
            // Draw does nothing unless Synchronize was called after the previous Draw.
            if (!canPrint) return;
            debugBatch_.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            debugBatch_.DrawString(debugFont_, RemoveAccents(msg_.ToString()), Vector2.Zero, Color.Red);
            debugBatch_.End();
            msg_.Length = 0;
            canPrint = false;
        }

        public void Print(string str)
        {
            // Lines printed between Synchronize and Draw are dropped.
            if (!canPrint) msg_.AppendLine(str); // do not print if in Draw method
        }

        private string RemoveAccents(string msg)
        {
            msg = msg.Replace("\t", "    ");
            // FormKD splits "é" into "e" plus a combining mark; the ASCII encoding's empty
            // fallbacks then drop that mark and any other non-ASCII character, leaving "e".
            string normalized = msg.Normalize(NormalizationForm.FormKD);
            Encoding removal = Encoding.GetEncoding("us-ascii", new EncoderReplacementFallback(string.Empty), new DecoderReplacementFallback(string.Empty));
            byte[] bytes = new byte[removal.GetByteCount(normalized)];
            removal.GetBytes(normalized, 0, normalized.Length, bytes, 0);
            return removal.GetString(bytes);
        }
        #endregion
    }
}
