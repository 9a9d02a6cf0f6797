/*
 * Models one container in a pouring display. It holds a deque of Comps entries up to maxComp
 * slots, tracks which component dominates it and how pure it is, and paints itself with animated
 * surface waves and bubbles. Each add pushes an entry and recomputes purity through updatePurity.
 * checkMove then pours any entry beyond capacity into the next container and shifts items one slot
 * toward the back. draw reads the purity fields together with the display-only dscore and
 * custString, which reset or resetDisplay clear; rectangles are kept in virtual units and
 * converted to pixels by Module1 on each draw.
 */
using System;
using Microsoft.VisualC.StlClr;
using cliext;
using System.Windows.Forms;
using System.Drawing;

// A container of many Objects
internal partial class Cont : CompDeque
{
    /// <summary>
    /// Bubble positions in virtual units relative to the bottom-left of rect, with Y rising;
    /// drawBubbleFX grows and animates this pool and Dispose releases it.
    /// </summary>
    public readonly PointDeque bubbles = new PointDeque();
    public RectangleF rect;

    /// <summary>
    /// Capacity in entries. add still accepts an entry while size() equals maxComp, so a container
    /// can briefly hold maxComp + 1 entries until checkMove pours the extra one out.
    /// </summary>
    public int maxComp;

    public bool feed; // true if this is the initial container
    /// <summary>
    /// Share of maxComp held by purityComp, from 0 to 1; forced to 0 when any Black item is
    /// present.
    /// </summary>
    public float purity;
    public CompCode purityComp;
    public Color purityColor;
    /// <summary>
    /// Set when purityComp changes and cleared only by reset or resetDisplay; draw blinks the
    /// purity label while it is set.
    /// </summary>
    public bool purityChanged;
    public int dscore; // when pouring to the next container, what additional amount to display
    public string custString;

    public Cont(RectangleF rect0, int maxComp0, bool feed0)
    {
        rect = rect0;
        maxComp = maxComp0;
        feed = feed0;
        reset();
    }


    /// <summary>
    /// Empties the entries and bubbles and returns purity to Empty with value 0; the constructor
    /// relies on this to set every field it does not set itself.
    /// </summary>
    public void reset()
    {
        clear();
        purity = 0;
        purityComp = CompCode.Empty;
        purityColor = Module1.getCompColor(purityComp);
        purityChanged = false;
        bubbles.clear();
        dscore = 0;
        custString = "";
    }
    public void add(Comps comps0)
    {
        // Accepts an entry only while size() <= maxComp, so at most one entry past capacity can be
        // present. A non-feed container ignores empty Comps, while a feed keeps them as blank
        // slots in its column. Purity is recomputed even when nothing was pushed.
        if (isOverFull() == 0)
        {
            if (comps0.size() > 0 || feed)
            {
                push_back(comps0);
            }
        }
        updatePurity();
    }
    /// <summary>
    /// Any black contaminant spoils the container: purity 0, Black. Else purity is the dominant
    /// colour's count over maxComp; a tie keeps the colour the container had.
    /// </summary>
    public void updatePurity()
    {
        int[] counts = new int[(int)CompCode.Max];
        Comps all = new Comps();
        CompCode oldComp = purityComp;

        // Tallies every item of every entry by code, so an entry holding three items weighs three
        // times one holding a single item.
        for (int i = 0; i < size(); i++)
        {
            for (int j = 0; j < this[i].size(); j++)
            {
                counts[(int)this[i][j].code]++;
                all.add(this[i][j].code);
            }
        }

        if (counts[(int)CompCode.Black] > 0)
        {
            purityComp = CompCode.Black;
        }
        else if (all.size() == 0)
        {
            purityComp = CompCode.Empty;
        }
        else
        {
            // Starting from the previous colour and replacing it only on a strictly larger count
            // keeps a tied previous colour. When the previous colour is not among the leaders, the
            // first leader in enum order from Red up to Black wins.
            CompCode dominant = purityComp;
            for (CompCode c = CompCode.Red; c < CompCode.Black; c++)
            {
                if (counts[(int)c] > counts[(int)dominant])
                    dominant = c;
            }
            purityComp = dominant;
        }
        // Example: maxComp 5 with three Red items and one Green gives Red and purity 3 / 5 = 0.6,
        // which draw prints as 60%.
        purity = (purityComp == CompCode.Black) ? 0 : counts[(int)purityComp] / (float)maxComp;
        // The fill colour comes from the combined collection of all items, not from purityComp.
        purityColor = all.color;
        if (purityComp != oldComp)
            purityChanged = true;
    }

    /// <summary>
    /// Pours overflow into cont0 and returns true when any poured entry held at least one item.
    /// cont0.add may decline an entry when cont0 is itself over full, or when the entry is empty
    /// and cont0 is not a feed; the entry is erased here either way.
    /// </summary>
    public bool checkMove(Cont cont0)
    {
        bool heldback = false;
        while (isOverFull() != 0)
        {
            cont0.add(this[0]);
            if (this[0].size() > 0)
            {
                heldback = true;
            }
            this.erase(this.begin());
        }
        {
            // Second pass: each entry with more than one item hands its last item to the front of
            // the next entry, and the last entry keeps what it gets. Example: item counts [3, 0,
            // 1] become [2, 1, 1].
            for (int i = 0; i < this.size() - 1; i++)
            {
                int j = this[i].size();
                if (j > 1)
                {
                    this[i + 1].insertFirst(this[i][j - 1]);
                    this[i].pop_back();
                }
            }
        }
        return heldback;
    }

    public void setDScore(int dscore0)
    {
        dscore = dscore0;
    }

    public void setCustString(String custString0)
    {
        custString = custString0;
    }

    /// <summary>
    /// Returns the front entry only once the container is full; otherwise it returns a fresh empty
    /// Comps.
    /// </summary>
    public Comps getTopComp()
    {
        if (isFull() != 0)
            return this[0];
        else
            return new Comps();
    }

    /// <summary>
    /// Returns 1 when size() reaches maxComp and 0 otherwise; callers test the result against 0.
    /// </summary>
    public float isFull()
    {
        float b;
        if (this.size() >= maxComp)
            b = 1;
        else
            b = 0;
        return b;
    }

    /// <summary>
    /// Returns 1 only when an entry beyond maxComp is present, which is the state checkMove
    /// resolves.
    /// </summary>
    public float isOverFull()
    {
        float b;
        if (this.size() > maxComp)
            b = 1;
        else
            b = 0;
        return b;
    }

    /// <summary>
    /// Clears the per-round annotations (score delta, custom text and the purity-change blink)
    /// without touching the contents.
    /// </summary>
    public void resetDisplay()
    {
        dscore = 0;
        custString = "";
        purityChanged = false;
    }
    /// <summary>
    /// Paints the container in screen pixels, with pen width scaled to the larger screen side (4
    /// pixels on 800 x 600). Feed and ordinary containers use separate layouts. An over full
    /// container gets only its body; otherwise labels, arrow and score text follow.
    /// </summary>
    public void draw(Graphics g, Point screensize, Font font, bool flashon)
    {
        Pen arrowpen = null;
        Pen pen = null;
        Pen bubblepen = null;
        StringFormat format = null;
        Brush brush = null;
        PointF[] drawpoints = null;
        String str = null;
        RectangleF realmeasurer;
        RectangleF virtmeasurer = this.rect;
        RectangleF realrect = new RectangleF();
        float arrowy;
        float arrowx;
        int i;
        float x, y;
        Font small = null;
        float fheight;

        realmeasurer = new RectangleF();
        int withmax = Math.Max(screensize.X, screensize.Y);
        using (pen = new Pen(Color.DarkGray, withmax / 200.0f))
        using (arrowpen = new Pen(Color.DarkGray, withmax / 200.0f))
        using (bubblepen = new Pen(Color.LightGray, 1))
        {
            // The scale labels use a font 2.5 times smaller than font, and fheight sizes the
            // purity swatch.
            small = new Font(font.FontFamily, (font.Size / 2.5f));
            fheight = (font.Size / 1.5f);
            using (small)
            using (format = new StringFormat())
            {
                float centerx = rect.X + rect.Width / 2;
                realrect = Module1.virtToReal(rect, screensize);
                if (feed)
                {
                    // A feed stacks entries in equal bands of rect.Height / maxComp. It paints the
                    // last entry in the top band and moves down, so this[0] lands lowest among the
                    // drawn bands.
                    virtmeasurer.Y = rect.Y;
                    virtmeasurer.Height = rect.Height / maxComp;
                    // With two or fewer entries the column is painted only on flash frames, so it
                    // blinks.
                    if (size() > 2 || flashon)
                    {
                        for (i = size() - 1; i >= 0; i--)
                        {
                            realmeasurer = Module1.virtToReal(virtmeasurer, screensize);
                            this[i].draw(g, realmeasurer);

                            // Each drawn band except the lowest gets a wave along its bottom edge
                            // in the colour of the entry below it.
                            if (i > 0)
                                drawInterfaceFX(g, screensize, realmeasurer, this[i - 1]);

                            virtmeasurer.Y += virtmeasurer.Height;
                        }
                    }
                    g.DrawRectangle(pen, realrect.X, realrect.Y, realrect.Width, realrect.Height);
                    virtmeasurer = rect;
                    // The hatched, 25% opaque overlay covers everything but the top and bottom
                    // bands; with maxComp 5 it spans bands two to four.
                    virtmeasurer.Y += rect.Height / maxComp;
                    virtmeasurer.Height = rect.Height * (maxComp - 2) / maxComp;
                    realmeasurer = Module1.virtToReal(virtmeasurer, screensize);
                    brush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.Wave, pen.Color, Color.Transparent);
                    g.FillRectangle(brush, realmeasurer);
                    brush.Dispose();
                    brush = new SolidBrush(Color.FromArgb(64, pen.Color));
                    g.FillRectangle(brush, realmeasurer);
                    brush.Dispose();
                }
                else
                {
                    if (size() > 0)
                    {
                        // Fill height is size() / (maxComp + 1) of rect, leaving one slot of
                        // headroom so only an over full container fills completely. Example:
                        // maxComp 4 with 2 entries fills 2/5.
                        virtmeasurer.Height = rect.Height * size() / (maxComp + 1);
                        virtmeasurer.Y = rect.Bottom - virtmeasurer.Height;
                        brush = new SolidBrush(purityColor);
                        // A full container alternates with Module1.altColor on flash frames.
                        if (isFull() != 0 && flashon)
                        {
                            brush.Dispose();
                            brush = new SolidBrush(Module1.altColor(purityColor));
                        }

                        realmeasurer = Module1.virtToReal(virtmeasurer, screensize);
                        g.FillRectangle(brush, realmeasurer);
                        brush.Dispose();

                        // The surface wave along the fill's top edge is drawn only below overflow,
                        // and for a full container only on frames without flash.
                        if (isOverFull() == 0)
                        {
                            if (isFull() == 0 || !flashon)
                            {
                                drawInterfaceFX(g, screensize, realmeasurer, this[0]);
                            }
                        }

                        drawBubbleFX(g, screensize);
                    }
                    if (isOverFull() == 0)
                    {
                        format.Alignment = StringAlignment.Far;
                        format.LineAlignment = StringAlignment.Near;
                        virtmeasurer = rect;
                        // The 100 mark sits at maxComp / (maxComp + 1) of the height, matching a
                        // full container's fill, with full-width lines there and at the half mark.
                        virtmeasurer.Height = rect.Height * maxComp / (maxComp + 1);
                        virtmeasurer.Y = rect.Bottom - virtmeasurer.Height;
                        realmeasurer = Module1.virtToReal(virtmeasurer, screensize);
                        g.DrawLine(bubblepen, realmeasurer.X, realmeasurer.Y, realmeasurer.Right, realmeasurer.Y);
                        virtmeasurer.Height = rect.Height * maxComp / 2 / (maxComp + 1);
                        virtmeasurer.Y = rect.Bottom - virtmeasurer.Height;
                        realmeasurer = Module1.virtToReal(virtmeasurer, screensize);
                        g.DrawLine(bubblepen, realmeasurer.X, realmeasurer.Y, realmeasurer.Right, realmeasurer.Y);
                        for (i = 1; i <= 10; i++)
                        {
                            virtmeasurer.Height = rect.Height * maxComp / (maxComp + 1) * i / 10;
                            virtmeasurer.Y = rect.Bottom - virtmeasurer.Height;
                            realmeasurer = Module1.virtToReal(virtmeasurer, screensize);
                            // Tenths 5 and 10 already have full-width lines, so only the others
                            // get a short tick, a fifth of the width, at the right edge. Every
                            // tenth gets a right-aligned label from 10 to 100.
                            switch (i)
                            {
                                case 5:
                                case 10:
                                    break;
                                default:
                                    g.DrawLine(bubblepen, realmeasurer.Right - realmeasurer.Width / 5, realmeasurer.Y, realmeasurer.Right, realmeasurer.Y);
                                    break;
                            }
                            g.DrawString((i * 10).ToString(), small, Brushes.LightGray, realmeasurer.Right, realmeasurer.Y, format);
                        }
                    }
                    // Three sides only: the outline is left open at the top.
                    drawpoints = new PointF[4];
                    drawpoints[0] = new PointF(realrect.Left, realrect.Top);
                    drawpoints[1] = new PointF(realrect.Left, realrect.Bottom);
                    drawpoints[2] = new PointF(realrect.Right, realrect.Bottom);
                    drawpoints[3] = new PointF(realrect.Right, realrect.Top);


                    g.DrawLines(pen, drawpoints);
                }
                // An over full container shows no labels, arrow or score.
                if (isOverFull() != 0)
                    return;
                if (!feed)
                {
                    // After a purity change the label shows only on flash frames, so it blinks
                    // until resetDisplay or reset.
                    if (!purityChanged || flashon)
                    {
                        if (purity > 0)
                        {
                            brush = new SolidBrush(Module1.getCompColor(purityComp));
                            realmeasurer = Module1.virtToReal(rect, screensize);
                            realmeasurer.X += fheight / 2;
                            realmeasurer.Y = realmeasurer.Bottom - fheight * 1.5f;
                            realmeasurer.Height = fheight;
                            realmeasurer.Width = fheight;
                            g.FillRectangle(brush, realmeasurer);
                            brush.Dispose();
                        }
                        format.Alignment = StringAlignment.Center;
                        format.LineAlignment = StringAlignment.Far;

                        // Purity is printed as a whole percentage, so 0.6 becomes 60%; an empty or
                        // black-spoiled container shows a dash.
                        brush = new SolidBrush(Module1.getCompTextColor(purityComp));
                        if (purity > 0)
                            str = (purity * 100).ToString("F0") + "%";
                        else
                            str = "-";
                        g.DrawString(str, font, brush, realrect, format);
                        brush.Dispose();
                    }
                }
                // A custString containing arrow draws a downward arrow above the container, black
                // when it also contains 2 and dark gray otherwise. Its head strokes start
                // rect.Width / 16 to either side, rect.Width / 8 above the tip.
                if (custString.Contains("arrow"))
                {
                    if (custString.Contains("2"))
                    {
                        arrowpen.Color = Color.Black;
                    }
                    arrowx = centerx;
                    arrowy = rect.Y - rect.Height / 4.0f;
                    x = centerx;
                    y = rect.Y - rect.Height / 8.0f;
                    g.DrawLine(arrowpen, Module1.virtToRealX(arrowx, screensize), Module1.virtToRealY(arrowy, screensize), Module1.virtToRealX(x, screensize), Module1.virtToRealY(y, screensize));
                    arrowy = y - rect.Width / 8.0f;
                    arrowx = x - rect.Width / 16.0f;
                    g.DrawLine(arrowpen, Module1.virtToRealX(arrowx, screensize), Module1.virtToRealY(arrowy, screensize), Module1.virtToRealX(x, screensize), Module1.virtToRealY(y, screensize));
                    arrowx = x + rect.Width / 16;
                    g.DrawLine(arrowpen, Module1.virtToRealX(arrowx, screensize), Module1.virtToRealY(arrowy, screensize), Module1.virtToRealX(x, screensize), Module1.virtToRealY(y, screensize));
                    // Clearing custString makes the arrow last one draw call and keeps the word
                    // from being printed as text below.
                    custString = "";
                }
                // Custom text replaces the score delta for this frame.
                if (custString != "")
                {
                    format.Alignment = StringAlignment.Center;
                    format.LineAlignment = StringAlignment.Center;
                    g.DrawString(custString, font, Brushes.Black, realrect, format);
                    return;
                }

                if (dscore == 0)
                    return;
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                str = dscore.ToString();
                // Positive deltas get an explicit plus, so 15 prints +15; negatives keep their own
                // minus sign.
                if (dscore > 0)
                    str = "+" + str;
                brush = new SolidBrush(Module1.getCompTextColor(purityComp));
                g.DrawString(str, font, brush, realrect, format);
                brush.Dispose();
            }
        }
    }

    /// <summary>
    /// Draws a sine wave across rrect, one pixel step at a time, at its bottom edge for a feed and
    /// its top edge otherwise. Amplitude is screensize.Y / 500 (1.2 pixels at 600 high), with a pen
    /// four times that wide. Phase grows by x offset / (rrect.Width / 10), so the full width spans
    /// 10 radians.
    /// </summary>
    public void drawInterfaceFX(Graphics g, Point screensize, RectangleF rrect, Comps comps)
    {
        float lasty = 0, lastx = 0;
        Pen pen = null;
        float y;
        float x = rrect.X;
        float a;//amplitude
        float y0;
        if (feed)
            y0 = rrect.Bottom;
        else
            y0 = rrect.Y;

        float x1 = rrect.Right;
        a = screensize.Y / 500f;
        float frequency = rrect.Width / 10;
        using (pen = new Pen(comps.color, a * 4))
        {
            // Ordinary containers colour the wave with their mixed fill colour rather than the
            // entry's colour.
            if (!feed)
                pen.Color = purityColor;
            for (float x2 = x; x2 < x1; x2++)
            {
                y = (float)(y0 + a * Math.Sin(((x2 - x) / frequency + comps.wavepos)));
                // The first step joins the start point to itself, so no segment is drawn in from
                // the zero-initialised last point.
                if (x2 == x)
                {
                    lastx = x2;
                    lasty = y;
                }
                g.DrawLine(pen, lastx, lasty, x2, y);
                lastx = x2;
                lasty = y;
            }
            // The phase lives on the Comps entry, so each entry's wave shifts one radian per draw
            // call and wraps into the range 0 to 2 pi.
            comps.wavepos++;
            while (comps.wavepos >= 2 * Math.PI)
                comps.wavepos -= (2 * (float)Math.PI);
        }
    }

    /// <summary>
    /// Animates white dots rising through the filled part. Positions stay in virtual units, and the
    /// dot diameter is a hundredth of the smaller screen side in pixels.
    /// </summary>
    public void drawBubbleFX(Graphics g, Point screensize)
    {
        float max_height;
        float d = Math.Min(screensize.X, screensize.Y) / 100.0f;
        Random rand = new Random();
        int i;
        float y, x;

        // Bubbles stay within the fill height, capped at rect.Height.
        max_height = rect.Height * size() / (maxComp + 1);
        if (max_height > rect.Height)
            max_height = rect.Height;

        // The pool grows to max_height * 20 points, each starting at the bottom at a random X, and
        // is not trimmed when the fill drops.
        while (bubbles.size() < max_height * 20)
        {
            PointF point;
            point = new PointF((float)rand.NextDouble() * rect.Width, 0.0f);
            bubbles.push_back(point);
        }
        for (i = 0; i < bubbles.size(); i++)
        {
            // Each call lifts a bubble by 0.005 units and shifts X by at most 0.0025 either way,
            // clamped to the width. A bubble that rises past the fill restarts at the bottom at a
            // new random X.
            bubbles.at(i).Y += 0.005f;
            bubbles.at(i).X += (float)(rand.NextDouble() - 0.5) / 200;
            if (bubbles.at(i).X < 0)
                bubbles.at(i).X = 0;
            if (bubbles.at(i).X > rect.Width)
                bubbles.at(i).X = rect.Width;

            if (bubbles.at(i).Y > max_height)
            {
                bubbles.at(i).X = (float)(rand.NextDouble() * rect.Width);
                bubbles.at(i).Y = 0.0f;
            }
        }
        for (i = 0; i < bubbles.size(); i++)
        {
            x = rect.X + bubbles.at(i).X;
            y = rect.Bottom - bubbles.at(i).Y;
            g.FillEllipse(Brushes.White, Module1.virtToRealX(x, screensize), Module1.virtToRealY(y, screensize), d, d);
        }

    }

    public void ReleaseManaged()
    {
    }

    /// <summary>
    /// Managed cleanup runs the ReleaseManaged hook and then the base deque, and disposes bubbles
    /// in a finally so it is released even if the base throws. The finalizer path only reaches the
    /// base.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            try
            {
                ReleaseManaged();
            }
            finally
            {
                try
                {
                    base.Dispose(true);
                }
                finally
                {
                    bubbles.Dispose();
                }
            }
        }
        else
        {
            base.Dispose(false);
        }
    }
}
