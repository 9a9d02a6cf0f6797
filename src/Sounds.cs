/// <summary>
/// Sound cues that GameModel.playSound passes to every registered game observer.
/// </summary>
internal enum Sounds
{
    LiqMove = 0,
    LiqOverflow = 1,
    Start = 2,
    GameOver = 3
}
