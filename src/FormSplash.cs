using System.Drawing;
using System.Windows.Forms;

namespace Emoji_Master
{
    /// <summary>
    /// Shown by Program on its own thread while Form1 loads the data; Form1 closes it.
    /// </summary>
    public class FormSplash : Form
    {
        public FormSplash()
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(300, 110);
            this.BackColor = Color.White;
            this.Controls.Add(new Label { Text = "Emoji Keyboard", Font = new Font(this.Font.FontFamily, 16), TextAlign = ContentAlignment.MiddleCenter, Bounds = new Rectangle(0, 20, 300, 40) });
            this.Controls.Add(new Label { Text = "Loading emoji...", TextAlign = ContentAlignment.MiddleCenter, Bounds = new Rectangle(0, 65, 300, 25) });
        }
    }
}
