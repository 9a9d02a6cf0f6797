using System.Drawing;

/// <summary>
/// One component of a portion: its colour code and the colour it is drawn in.
/// </summary>
internal class Comp
{
    public CompCode code;
    public Color color;

    public Comp(CompCode code0)
    {
        code = code0;
        color = Module1.getCompColor(code0);
    }
}
