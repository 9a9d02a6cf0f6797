using System;

/// <summary>
/// The game state that the model, the view and the controller share, and the operations the model
/// offers them.
/// </summary>
internal abstract class GameModelInterface : IDisposable
{
    public Valve valve;
    public Cont feed;
    public Cont[] cont;
    public Cont curcont;
    public int maxCont;
    public readonly cliext.impl.PurityList levelPurities = new cliext.impl.PurityList();

    public GameMode gameMode;
    public bool pauseMode;
    public int level;
    public int score;
    public int extrascore;
    public int deltascore;
    public int hiscore;
    public int hilevel;

    // display timer steps since the last mode change; the view shows one text line per step
    public int displayn;
    // portions still to count down before the next batch
    public int totcomps;
    // the container the guide arrow points at, -1 for none
    public int guideCont = -1;
    // the container the demo steers to, and the valve step it takes next
    public int demoCont;
    public int demoDx;
    // move timer interval at level 1, in milliseconds
    public int defMoveInterval = 500;

    public float objRedPurity, objYelPurity, objBluePurity;
    public float redPurity, yelPurity, bluePurity;
    public bool recentObjRed, recentObjYel, recentObjBlue;

    public abstract void init();
    public abstract void setObjectives();
    public abstract void stopGameTimers();
    public abstract void togglePause();
    public abstract void setGameMode(GameMode gameMode0);
    public abstract void updateGameMode();
    public abstract int getTotScore();
    public abstract void registerGameObserver(GameObserver observer);
    public abstract void unregisterGameObserver(GameObserver observer);
    public abstract void updateView();
    public abstract void registerControlObserver(ControlObserver observer);
    public abstract void unregisterControlObserver(ControlObserver observer);

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            feed.Dispose();
            foreach (Cont c in cont)
                c.Dispose();
            levelPurities.Dispose();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
