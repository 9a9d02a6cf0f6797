// component colors; Max is not an actual color code - used to denote "undefined" color
internal enum CompCode
{
    Empty = 0,
    Red = 1,
    Yellow = 2,
    Blue = 3,
    Black = 4,
    /// <summary>
    /// Max is a bound for the colour codes, not a colour.
    /// </summary>
    Max = 5
}
