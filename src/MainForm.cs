using System.Drawing;
using System.Windows.Forms;

namespace SepaRate
{
    /// <summary>
    /// The game's window: one picture box filling it, drawn on by the view. Keys, resizing and
    /// closing go to the controller.
    /// </summary>
    internal class MainForm : Form
    {
        public PictureBox mainPic;

        public MainForm(GameControllerInterface controller)
        {
            Text = "Colour sorting";
            ClientSize = new Size(800, 600);
            KeyPreview = true;
            mainPic = new PictureBox();
            mainPic.Dock = DockStyle.Fill;
            Controls.Add(mainPic);

            KeyDown += (sender, e) => controller.keyDown(e.KeyCode);
            Resize += (sender, e) => controller.resizeView();
            FormClosed += (sender, e) => controller.exit();
        }
    }
}
