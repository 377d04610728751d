using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Emoji_Master
{
    static class Program
    {
        public static FormSplash splashForm = null;
        static private Mutex mutex = new Mutex(true, "{8F6F0AC4-B9A1-45fd-A8CF-72F04E6BDE8F}");

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                // WaitOne with a zero timeout returns at once, so only the first instance gets the
                // mutex. A later launch shows the warning and exits instead of waiting.
                if (mutex.WaitOne(TimeSpan.Zero, true))
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    // Form1 receives the splash thread.
                    Application.Run(new Form1(StartSplash()));
                }
                else
                {
                    MessageBox.Show(new Form { TopMost = true }, "Emoji Keyboard is already running. If you don't see it then press F8 to bring it top from the system tray.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                // The message box owner is a new topmost Form, so the error stays in front of
                // other windows.
                MessageBox.Show(new Form { TopMost = true }, ex.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.Exit();
            }
        }

        /// <summary>
        /// Starts the splash form on a thread of its own and returns that thread.
        /// </summary>
        internal static Thread StartSplash()
        {
            // Under Mono, two threads building their first forms at once can crash libgdiplus: a
            // form built here first sets up its fonts on this thread alone.
            new Form().Dispose();
            // The splash runs its own message loop on a separate thread, so it keeps
            // painting while Form1 is built and loaded on the main thread.
            Thread newWindowThread = new Thread(() =>
            {
                splashForm = new FormSplash();
                Application.Run(splashForm);
            });
            // Windows Forms needs an STA thread, and a new thread is MTA unless this is
            // set before Start.
            newWindowThread.SetApartmentState(ApartmentState.STA);
            newWindowThread.Start();
            return newWindowThread;
        }
    }
    public enum EmoClass
    {
        SmileysPeople,
        ActivitySports,
        AnimalsNature,
        Flags,
        Objects,
        Symbols,
        FoodDrink,
        TravelPlaces
    }
    public static class Constants
    {
        /// <summary>
        /// Message ID for the hotkey keypress message.
        /// </summary>
        public const int WM_HOTKEY_MSG_ID = 0x0312;
    }
}
