/*
 * Checks the Logger singleton in two modes. The console logger, whose output is captured by
 * swapping Console.Out, must write a line only when the message's user and task both pass the
 * filter given to Create. The GUI logger must show the text in its window's text box. Each test
 * clears the singleton through reflection before calling Create, and Dispose closes the logger
 * afterwards.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SteelEngine.Core;
using Xunit;

namespace SteelLife.Tests.Core
{
    // Logger is one instance for the whole process, and the tests redirect the console.
    [Collection("XNA globals")]
    public class LoggerTests : IDisposable
    {
        // Create keeps the first logger for good, so each test clears it before creating its own.
        static void Start(Logger.ELogType type, Logger.EUserType users, Logger.ETaskType tasks)
        {
            // Nulls the private static field instance, so the next Create builds a logger with
            // this test's filter.
            typeof(Logger).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Logger.Create(type, users, tasks);
        }

        public void Dispose()
        {
            Logger.Close();
        }

        /// <summary>
        /// The cases: the same user and task pass; another user or another task under the Six and
        /// PhysicsDebug filter doesn't; the All filters pass a named user but not EUserType.None.
        /// </summary>
        [Theory]
        [InlineData(Logger.EUserType.Six, Logger.ETaskType.PhysicsDebug, Logger.EUserType.Six, Logger.ETaskType.PhysicsDebug, true)]
        [InlineData(Logger.EUserType.Six, Logger.ETaskType.PhysicsDebug, Logger.EUserType.Telrivik, Logger.ETaskType.PhysicsDebug, false)]
        [InlineData(Logger.EUserType.Six, Logger.ETaskType.PhysicsDebug, Logger.EUserType.Six, Logger.ETaskType.GameplayDebug, false)]
        [InlineData(Logger.EUserType.All, Logger.ETaskType.All, Logger.EUserType.Telrivik, Logger.ETaskType.GameplayDebug, true)]
        [InlineData(Logger.EUserType.All, Logger.ETaskType.All, Logger.EUserType.None, Logger.ETaskType.GameplayDebug, false)]
        public void ConsoleLoggerWritesWhatItsUserAndTaskFilterLetThrough(Logger.EUserType users, Logger.ETaskType tasks,
            Logger.EUserType user, Logger.ETaskType task, bool written)
        {
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                Start(Logger.ELogType.Console, users, tasks);
                Logger.WriteLine(user, task, "logger test line");
            }
            finally
            {
                // Restored in finally, so a throw from Create or WriteLine can't leave later tests
                // writing into the StringWriter.
                Console.SetOut(console);
            }
            // Only the presence of the text is checked, so any prefix the logger adds doesn't
            // matter.
            Assert.Equal(written, output.ToString().Contains("logger test line"));
        }

        [Fact]
        public void GuiLoggerShowsTheTextInItsWindow()
        {
            Start(Logger.ELogType.GUI, Logger.EUserType.All, Logger.ETaskType.All);
            Logger.WriteLine("logger window line");

            // GUI is a non-public nested type: GetInstance is static and returns its Form, while
            // GetTextBox is called on that form.
            Type gui = typeof(Logger).GetNestedType("GUI", BindingFlags.NonPublic);
            var form = (Form)gui.GetMethod("GetInstance").Invoke(null, null);
            var box = (RichTextBox)gui.GetMethod("GetTextBox").Invoke(form, null);
            // form.Invoke runs the read on the window's own thread, as Windows Forms requires for
            // access to a control; Close is sent the same way.
            string text = (string)form.Invoke(new Func<string>(() => box.Text));
            form.Invoke(new Action(form.Close));

            Assert.Contains("logger window line", text);
        }
    }
}
