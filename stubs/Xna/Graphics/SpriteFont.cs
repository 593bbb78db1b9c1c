// Stand-in for XNA Framework 3.1: SpriteFont. Its metrics come from the Size and Spacing of the
// .spritefont description: every glyph is Size * 96/72 pixels high and half as wide, with
// Spacing between glyphs.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public class SpriteFont
    {
        private readonly float glyphWidth;

        internal SpriteFont(float size, float spacing)
        {
            float height = size * 96f / 72f;
            glyphWidth = height / 2f;
            LineSpacing = (int)Math.Ceiling(height);
            Spacing = spacing;
        }

        public int LineSpacing { get; private set; }
        public float Spacing { get; private set; }

        /// <summary>
        /// Width of the longest line, height of LineSpacing a line.
        /// </summary>
        public Vector2 MeasureString(string text)
        {
            string[] lines = text.Split('\n');
            int longest = 0;
            foreach (string line in lines)
                longest = Math.Max(longest, line.TrimEnd('\r').Length);
            float width = longest == 0 ? 0 : longest * glyphWidth + (longest - 1) * Spacing;
            return new Vector2(width, lines.Length * LineSpacing);
        }
    }
}
