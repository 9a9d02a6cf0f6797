/// <summary>
/// The record of one level played: its score, the purity reached per colour, and whether it was
/// completed.
/// </summary>
internal class LevelPurity
{
    public int level;
    public int totScore;
    public float totRedPurity;
    public float totYelPurity;
    public float totBluePurity;
    public bool completed;
}
