/*
 * Routes debug text to one output chosen at creation: an attached or newly opened Windows console,
 * a WinForms window on its own thread, or nowhere for Graphic. Create builds the single static
 * instance and must run before any Write; writes before it or after Close are dropped. Each
 * message is filtered by user and task against the values given to Create. In GUI mode, text
 * reaches the window's thread through Invoke, and closing the window closes the logger.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace SteelEngine.Core
{
    public class Logger
    {
        public enum ELogType
        {
            Console,
            GUI,
            Graphic
        }

        public enum EUserType
        {
            None,
            Six,
            Telrivik,
            All
        }

        public enum ETaskType
        {
            None,
            GameplayDebug,
            PhysicsDebug,
            All
        }

        /// <summary>
        /// Set once by Create; a second Create is ignored and the first settings are kept.
        /// </summary>
        private static Logger instance;

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool AllocConsole();

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool FreeConsole();

		[DllImport("kernel32", SetLastError=true)]
		static extern bool AttachConsole(int dwProcessId);

        [DllImport("user32.dll")]
        static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll", SetLastError = true)]
        static extern uint GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);

        private EUserType users;
        private ETaskType tasks;
        private ELogType log;
        /// <summary>
        /// Cleared by Close; every write checks it, so output stops once the console or window is
        /// released.
        /// </summary>
        private bool isRunning;

        public EUserType Users
        {
            get { return users; }
            set { users = value; }
        }

        public ETaskType Tasks
        {
            get { return tasks; }
            set { tasks = value; }
        }

        public ELogType Log
        {
            get { return log; }
            private set { log = value; }
        }

        public bool IsRunning
        {
            get { return isRunning; }
            private set { isRunning = value; }
        }

        public static void Create(ELogType loggerType, EUserType userType, ETaskType taskType)
        {
            int processId;
            Process process;

            if (instance != null)
                return;

            instance = new Logger();

            instance.Log = loggerType;
            instance.Users = userType;
            instance.Tasks = taskType;

            instance.IsRunning = true;

            switch (instance.Log)
            {
                case ELogType.Console:
                    // When the foreground window belongs to a process named cmd, the logger
                    // attaches to that console; otherwise it opens a new one.
                    GetWindowThreadProcessId(GetForegroundWindow(), out processId);
                    process = Process.GetProcessById(processId);
                    if(process.ProcessName == "cmd")
                        AttachConsole(process.Id);
                    else
                        AllocConsole();
                    Console.Title = "SteelEngine.Core.Logger | Console";
                    break;

                case ELogType.GUI:
                    // ShowDialog runs the form's message loop on this new thread. Create waits
                    // until the window handle exists before the first Write, because Invoke on a
                    // control without a handle throws; the form is made here so both threads share it.
                    GUI gui = GUI.GetInstance();
                    Thread thread = new Thread(Logger.GUI.Run);
                    thread.Start();
                    while (!gui.IsHandleCreated)
                        Thread.Sleep(50);
                    break;

                case ELogType.Graphic:
                    break;

                default:
                    break;
            }
        }

        public static void Close()
        {
            if (instance == null || !instance.IsRunning)
                return;

            instance.IsRunning = false;

            switch (instance.Log)
            {
                case ELogType.Console:
                    FreeConsole();
                    break;

                case ELogType.GUI:
                    // Closing the window ends its thread's message loop. When the window itself
                    // is closing, this runs on that thread and there is nothing left to close.
                    if (GUI.GetInstance().InvokeRequired)
                        GUI.GetInstance().Invoke(new MethodInvoker(GUI.GetInstance().Close));
                    break;

                case ELogType.Graphic:
                    break;

                default:
                    break;
            }
        }

        public static void Write(EUserType userType, ETaskType taskType, string text)
        {
            if (instance == null || !instance.IsRunning)
                return;

            // None never passes. Otherwise a message passes when its user equals the configured
            // user or the configured user is All, and the same holds for task. For example, a
            // logger created with All and PhysicsDebug drops a GameplayDebug message.
            if (userType == EUserType.None || taskType == ETaskType.None)
                return;

            if (userType != instance.Users && instance.Users != EUserType.All)
                return;

            if (taskType != instance.Tasks && instance.Tasks != ETaskType.All)
                return;

            switch (instance.Log)
            {
                case ELogType.Console:
                    Console.Write(text);
                    break;

                case ELogType.GUI:
                    // Invoke runs AddTextMethod on the window's thread and waits for it, because
                    // the text box may only be touched from the thread that owns its handle.
                    GUI.GetInstance().GetTextBox().Invoke(GUI.GetInstance().addTextDelegate, new object[] { text });
                    break;

                case ELogType.Graphic:

                    break;

                default:

                    break;
            }
        }

        public static void WriteLine(EUserType userType, ETaskType taskType, string text)
        {
            if (instance == null || !instance.IsRunning)
                return;

            Write(userType, taskType, text + "\n");
        }

        /// <summary>
        /// Passes All for both filters, so this and the WriteLine below print only when Create was
        /// given All for users and tasks. With Users set to a single user, All differs from it and
        /// the text is dropped.
        /// </summary>
        public static void Write(string text)
        {
            Write(EUserType.All, ETaskType.All, text);
        }

        public static void WriteLine(string text)
        {
            WriteLine(EUserType.All, ETaskType.All, text);
        }

        /// <summary>
        /// The window for GUI mode: one instance, created lazily on the thread that calls Create
        /// and then shown on another.
        /// </summary>
        private class GUI : Form
        {
            static GUI instance;
            public delegate void AddText(string text);
            public AddText addTextDelegate;

            RichTextBox textBox;

            private System.ComponentModel.IContainer components = null;

            private GUI()
            {
                this.InitializeComponent();
            }

            public static GUI GetInstance()
            {
                if (instance == null)
                    instance = new GUI();
                return instance;
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }

                base.Dispose(disposing);
            }

            private void InitializeComponent()
            {
                this.textBox = new System.Windows.Forms.RichTextBox();
                this.SuspendLayout();

                // textBox
                //
                this.textBox.Dock = System.Windows.Forms.DockStyle.Fill;
                this.textBox.Location = new System.Drawing.Point(0, 0);
                this.textBox.Name = "textBox";
                this.textBox.ReadOnly = true;
                this.textBox.Size = new System.Drawing.Size(660, 302);
                this.textBox.TabIndex = 0;
                this.textBox.Text = "";

                // FormDebug
                //
                this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                this.ClientSize = new System.Drawing.Size(660, 302);

                this.Controls.Add(this.textBox);
                this.DoubleBuffered = true;
                this.Name = "FormDebug";
                this.Text = "SteelEngine.Core | GUI";
                this.ResumeLayout(false);
                this.FormClosed += new FormClosedEventHandler(this.FormDebug_FormClosed);
                this.addTextDelegate = new AddText(this.AddTextMethod);
            }

            /// <summary>
            /// Runs on the window's thread when the window closes. Logger.Close stops further
            /// writes, ExitThread ends this thread's message loop, and Application.Exit tells all
            /// other loops to end.
            /// </summary>
            private void FormDebug_FormClosed(Object sender, FormClosedEventArgs e)
            {
                Logger.Close();
                Thread.Sleep(1000);
                Application.ExitThread();
                Application.Exit();
            }

            public RichTextBox GetTextBox()
            {
                return this.textBox;
            }

            public void AddTextMethod(string text)
            {
                textBox.AppendText(text);
            }

            /// <summary>
            /// Thread entry point; ShowDialog blocks until the window closes, and then the thread
            /// ends.
            /// </summary>
            public static void Run()
            {
                GetInstance().ShowDialog();
            }
        }
    }
}
