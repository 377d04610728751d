using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Emoji_Master
{
    /// <summary>
    /// The keyboard's main window: a 7 x 7 grid of the emoji that EmoDB.Update puts on the page shown.
    /// </summary>
    public class Form1 : Form
    {
        internal EmoDB db = new EmoDB();
        internal Button[] buttonArr = new Button[49];

        public Form1(Thread splashThread)
        {
            // When loading fails, Program shows the error and ends: the splash must not keep it alive.
            splashThread.IsBackground = true;
            this.Text = "Emoji Keyboard";
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.ClientSize = new Size(440, 372);
            for (int i = 0; i < buttonArr.Length; i++)
            {
                buttonArr[i] = AddButton("emoji" + i, 136 + i % 7 * 42, 8 + i / 7 * 42, 40, 40, null);
                buttonArr[i].BackgroundImageLayout = ImageLayout.Center;
                buttonArr[i].Tag = i;
            }
            db.Init();
            db.Update(buttonArr);

            // The splash may not have its window yet: wait for it, then close it on its own thread.
            while (splashThread.IsAlive && (Program.splashForm == null || !Program.splashForm.IsHandleCreated))
            {
                Thread.Sleep(10);
            }
            if (splashThread.IsAlive)
            {
                Program.splashForm.Invoke(new MethodInvoker(Program.splashForm.Close));
            }
            splashThread.Join();
        }

        Button AddButton(string name, int x, int y, int width, int height, EventHandler click)
        {
            Button b = new Button { Name = name, Bounds = new Rectangle(x, y, width, height) };
            if (click != null)
            {
                b.Click += click;
            }
            this.Controls.Add(b);
            return b;
        }
    }
}
