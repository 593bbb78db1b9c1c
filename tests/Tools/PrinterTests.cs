/*
 * Checks the debug text printer, which is one instance for the whole process. Each test writes a
 * minimal font description into a fresh temp content folder before getting the instance. Print
 * adds lines to an internal buffer; Synchronize stops further printing, and the next Draw clears
 * the buffer and lets printing start again. Both the buffer and the accent stripping are private
 * and read through reflection.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Tools;
using Xunit;

namespace SteelLife.Tests.Tools
{
    // Printer is one instance for the whole process.
    [Collection("XNA globals")]
    public class PrinterTests : IDisposable
    {
        /// <summary>
        /// xUnit creates the class again for each test, so each test gets its own folder.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "steellife-printer-" + Guid.NewGuid().ToString("N"));
        readonly Printer printer;

        public PrinterTests()
        {
            Directory.CreateDirectory(Path.Combine(root, "Fonts"));
            File.WriteAllText(Path.Combine(root, "Fonts", "DebugFont.spritefont"),
                "<XnaContent><Asset Type=\"Graphics:FontDescription\"><Size>10</Size><Spacing>0</Spacing></Asset></XnaContent>");
            // Each test passes a new ContentManager rooted at its own folder, where the font was
            // written just before.
            printer = Printer.GetInstance(null, new ContentManager(new GameServiceContainer(), root));
            // Since the instance outlives each test, this Synchronize-then-Draw pair clears
            // whatever text an earlier test left, and printing is accepted again.
            printer.Synchronize();
            printer.Draw(); // starts from an empty frame
        }

        public void Dispose()
        {
            // Runs after each test and removes its folder along with the font file.
            Directory.Delete(root, true);
        }

        // Draw hands the gathered text to the sprite batch, which the stand-in does not keep.
        string Gathered()
        {
            // The private buffer is read with ToString, so the check sees exactly the gathered
            // text.
            return typeof(Printer).GetField("msg_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(printer).ToString();
        }

        [Fact]
        public void PrintGathersLinesThatDrawShowsOnce()
        {
            // Each Print appends its text followed by Environment.NewLine.
            printer.Print("first");
            printer.Print("second");
            printer.Draw(); // not synchronized: nothing is shown yet
            Assert.Equal("first" + Environment.NewLine + "second" + Environment.NewLine, Gathered());

            printer.Synchronize();
            // Between Synchronize and Draw, printed text is not gathered.
            printer.Print("dropped");
            Assert.Equal("first" + Environment.NewLine + "second" + Environment.NewLine, Gathered());
            printer.Draw();
            // Draw after Synchronize empties the buffer.
            Assert.Equal("", Gathered());
        }

        [Fact]
        public void ShownTextLosesItsAccents()
        {
            MethodInfo removeAccents = typeof(Printer).GetMethod("RemoveAccents", BindingFlags.NonPublic | BindingFlags.Instance);
            // Accented letters keep their base letter, É to E and é to e. The tab becomes four
            // spaces, and the euro sign is dropped.
            Assert.Equal("Ecran regle    ok", removeAccents.Invoke(printer, new object[] { "\u00c9cran r\u00e9gl\u00e9\tok\u20ac" }));
        }
    }
}
