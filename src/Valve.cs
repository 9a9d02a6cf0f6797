using System;
using System.Drawing;

/// <summary>
/// The valve under the feed: it stands over one container and pipes the feed's portions into it.
/// </summary>
internal class Valve
{
    public int pos;
    private readonly int maxCont;
    // the space between the feed's bottom and the containers' tops
    private readonly RectangleF rect;

    public Valve(int maxCont0, RectangleF rect0)
    {
        maxCont = maxCont0;
        rect = rect0;
    }

    /// <summary>
    /// Moves by dx containers, staying on the first or the last one at the ends.
    /// </summary>
    public void update(int dx)
    {
        pos = Math.Max(0, Math.Min(maxCont - 1, pos + dx));
    }

    public void draw(Graphics g, Point screensize, Cont curcont, Color color)
    {
        float xtop = Module1.virtToRealX(rect.X + rect.Width / 2, screensize);
        float xbottom = Module1.virtToRealX(curcont.rect.X + curcont.rect.Width / 2, screensize);
        float ytop = Module1.virtToRealY(rect.Top, screensize);
        float ymid = Module1.virtToRealY(rect.Top + rect.Height / 2, screensize);
        float ybottom = Module1.virtToRealY(rect.Bottom, screensize);
        PointF[] pipe = { new PointF(xtop, ytop), new PointF(xtop, ymid), new PointF(xbottom, ymid), new PointF(xbottom, ybottom) };
        float width = Math.Max(screensize.X, screensize.Y) / 50f;

        using (Pen wall = new Pen(Color.DarkGray, width * 1.5f))
        using (Pen flow = new Pen(color, width))
        {
            wall.LineJoin = flow.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
            g.DrawLines(wall, pipe);
            g.DrawLines(flow, pipe);
        }
    }
}
