// Stand-in for XNA Framework 3.1 (content reading): a SpriteFont from the XML font description
// (.spritefont) XNA's content pipeline reads; only its Size and Spacing are used.
using System.Globalization;
using System.Xml;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    internal static class SpriteFontReader
    {
        public static SpriteFont Read(string path)
        {
            XmlDocument document = new XmlDocument();
            document.Load(path);
            return new SpriteFont(Number(document, "Size"), Number(document, "Spacing"));
        }

        private static float Number(XmlDocument document, string element)
        {
            XmlNodeList nodes = document.GetElementsByTagName(element);
            if (nodes.Count == 0)
                return 0;
            return float.Parse(nodes[0].InnerText.Trim(), CultureInfo.InvariantCulture);
        }
    }
}
