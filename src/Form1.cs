using System;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace Emoji_Master
{
    /// <summary>
    /// The keyboard's main window: a 7 x 7 grid of the emoji that EmoDB.Update puts on the page shown.
    /// </summary>
    public class Form1 : Form
    {
        [DllImport("user32.dll")]
        static extern bool RegisterHotKey(IntPtr hWnd, int id, int fsModifiers, int vk);
        [DllImport("user32.dll")]
        static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        internal EmoDB db = new EmoDB();
        internal Button[] buttonArr = new Button[49];
        NotifyIcon trayIcon = new NotifyIcon();
        // ShowAlways: the keyboard is used while another window has the focus.
        ToolTip tips = new ToolTip { ShowAlways = true };
        internal Label pageLabel = new Label { Bounds = new Rectangle(180, 310, 206, 28), TextAlign = ContentAlignment.MiddleCenter };
        internal Label titleLabel = new Label { Bounds = new Rectangle(136, 344, 294, 24), TextAlign = ContentAlignment.MiddleCenter };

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
                buttonArr[i] = AddButton("emoji" + i, "", 136 + i % 7 * 42, 8 + i / 7 * 42, 40, 40, EmojiClick);
                buttonArr[i].BackgroundImageLayout = ImageLayout.Center;
                buttonArr[i].Tag = i;
            }
            int y = 8;
            foreach (EmoClass emoClass in Enum.GetValues(typeof(EmoClass)))
            {
                AddButton(emoClass.ToString(), emoClass.ToString(), 8, y, 120, 28, (s, e) => { db.curr_class = emoClass; ShowPage(1); });
                y += 32;
            }
            AddButton("previous", "<", 136, 310, 40, 28, (s, e) => ShowPage(db.curr_page - 1));
            AddButton("next", ">", 390, 310, 40, 28, (s, e) => ShowPage(db.curr_page + 1));
            this.Controls.Add(pageLabel);
            this.Controls.Add(titleLabel);
            db.Init();
            // "all" and then each loaded filter, three in a row under the categories.
            string[] filters = new[] { "all" }.Concat(db.filters).ToArray();
            for (int i = 0; i < filters.Length; i++)
            {
                string filter = filters[i];
                Button b = AddButton("filter_" + filter, i == 0 ? "All" : "", 8 + i % 3 * 42, 268 + i / 3 * 40, 36, 36, (s, e) => { db.curr_filter = filter; ShowPage(1); });
                if (i > 0)
                {
                    b.Image = db.filters_icon[filter];
                    tips.SetToolTip(b, db.filters_name[filter]);
                }
            }
            ShowPage(1);

            // F8 and the tray icon bring the window back; minimizing hides it to the tray.
            RegisterHotKey(this.Handle, 1, 0, (int)Keys.F8);
            trayIcon.Icon = this.Icon;
            trayIcon.Text = this.Text;
            trayIcon.Visible = true;
            trayIcon.Click += (s, e) => BringBack();
            this.Resize += (s, e) => { if (this.WindowState == FormWindowState.Minimized) this.Hide(); };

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

        void BringBack()
        {
            this.Show();
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.WindowState = FormWindowState.Normal;
            }
            this.BringToFront();
            this.Activate();
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == Constants.WM_HOTKEY_MSG_ID)
            {
                BringBack();
            }
            base.WndProc(ref m);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            UnregisterHotKey(this.Handle, 1);
            trayIcon.Dispose();
            base.OnFormClosed(e);
        }

        // Shows that page of the current category and filter; a page out of 1 .. total_page changes nothing.
        void ShowPage(int page)
        {
            if (page < 1 || page > db.total_page)
            {
                return;
            }
            db.curr_page = page;
            db.Update(buttonArr);
            pageLabel.Text = db.curr_page + " / " + db.total_page;
        }

        // A grid button stands for the key at its index on the page shown now.
        void EmojiClick(object sender, EventArgs e)
        {
            string key = db.curr_list[(int)((Button)sender).Tag];
            Clipboard.SetText(db.curr_emo[key]);
            titleLabel.Text = db.curr_title[key];
        }

        Button AddButton(string name, string text, int x, int y, int width, int height, EventHandler click)
        {
            Button b = new Button { Name = name, Text = text, Bounds = new Rectangle(x, y, width, height) };
            b.Click += click;
            this.Controls.Add(b);
            return b;
        }
    }
}
