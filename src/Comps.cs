using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// One portion: the components that fall together through the feed into a container.
/// </summary>
internal class Comps
{
    private readonly List<Comp> comps = new List<Comp>();

    // phase of the wave drawn on this portion's surface
    public float wavepos;

    public int size()
    {
        return comps.Count;
    }

    public void clear()
    {
        comps.Clear();
    }

    public void add(CompCode code)
    {
        comps.Add(new Comp(code));
    }

    public void insertFirst(Comp comp)
    {
        comps.Insert(0, comp);
    }

    public void pop_back()
    {
        comps.RemoveAt(comps.Count - 1);
    }

    public Comp this[int i]
    {
        get { return comps[i]; }
    }

    /// <summary>
    /// The blend of the components' colours; an empty portion is white space.
    /// </summary>
    public Color color
    {
        get
        {
            if (comps.Count == 0)
                return Module1.getCompColor(CompCode.Empty);
            int r = 0, g = 0, b = 0;
            foreach (Comp comp in comps)
            {
                r += comp.color.R;
                g += comp.color.G;
                b += comp.color.B;
            }
            return Color.FromArgb(r / comps.Count, g / comps.Count, b / comps.Count);
        }
    }

    public void draw(Graphics g, RectangleF rect)
    {
        using (Brush brush = new SolidBrush(color))
            g.FillRectangle(brush, rect);
    }
}
