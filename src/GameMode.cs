/// <summary>
/// Game states; GameModel.setGameMode enters them and updateGameMode advances several of them.
/// </summary>
internal enum GameMode
{
    Splash = 0,
    Idle = 1,
    StartDemo = 2,
    Demo = 3,
    StartPlay = 4,
    SelectLevel = 5,
    Brief = 6,
    NextLevel = 7,
    Play = 8,
    GameOver = 9,
    GameOver_Hiscore = 10,
    Debrief = 11
}
