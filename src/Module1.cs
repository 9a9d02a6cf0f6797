using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The start, and the helpers shared by the model, the view and the containers. The screen is a
/// virtual unit square, scaled to the window's pixels when drawn.
/// </summary>
internal static class Module1
{
    // indexed by CompCode; the text colours are the lighter tints paired with them
    static readonly Color[] compColors = { Color.White, Color.Red, Color.Gold, Color.Blue, Color.Black };
    static readonly Color[] compTextColors = { Color.LightGray, Color.Pink, Color.Khaki, Color.LightBlue, Color.DarkGray };

    [STAThread]
    static void Main()
    {
        using (GameModel model = new GameModel())
        using (GameController controller = new GameController(model))
        {
            model.setGameMode(GameMode.Idle);
            // runs until closing the window calls controller.exit
            Application.Run();
        }
    }

    /// <summary>
    /// Starts the timer's full interval anew, starting it if it was stopped.
    /// </summary>
    public static void resetTimer(Timer timer)
    {
        timer.Stop();
        timer.Start();
    }

    public static Color getCompColor(CompCode code)
    {
        return compColors[(int)code];
    }

    public static Color getCompTextColor(CompCode code)
    {
        return compTextColors[(int)code];
    }

    /// <summary>
    /// The flash colour of a fill: halfway to white.
    /// </summary>
    public static Color altColor(Color color)
    {
        return Color.FromArgb(color.A, (color.R + 255) / 2, (color.G + 255) / 2, (color.B + 255) / 2);
    }

    public static RectangleF virtToReal(RectangleF rect, Point screensize)
    {
        return new RectangleF(virtToRealX(rect.X, screensize), virtToRealY(rect.Y, screensize),
            virtToRealX(rect.Width, screensize), virtToRealY(rect.Height, screensize));
    }

    public static float virtToRealX(float x, Point screensize)
    {
        return x * screensize.X;
    }

    public static float virtToRealY(float y, Point screensize)
    {
        return y * screensize.Y;
    }

    public static string getLevelString(int level)
    {
        if (level <= 0)
            return "HELP";
        return level.ToString();
    }
}
