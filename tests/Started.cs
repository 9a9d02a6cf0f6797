using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The window and its timers live on one thread at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The program's parts joined as Module1.Main joins them, without its message loop: the tests
/// drive the timers' ticks and the keys themselves.
/// </summary>
sealed class Started : IDisposable
{
    public readonly GameModel model = new GameModel();
    public readonly GameController controller;

    public Started()
    {
        controller = new GameController(model);
        model.setGameMode(GameMode.Idle);
    }

    public GameView view => Field<GameView>(controller, "view");

    public void key(Keys keys)
    {
        controller.keyDown(keys);
        input();
    }

    public void input() => controller.inputTimer_Tick(null, EventArgs.Empty);
    public void display() => model.displayTimer_Tick(null, EventArgs.Empty);
    public void move() => model.moveTimer_Tick(null, EventArgs.Empty);

    /// <summary>
    /// From attract mode through the level choice at valve position pos to Play.
    /// </summary>
    public void play(int pos)
    {
        key(Keys.S);
        model.valve.pos = pos;
        key(Keys.S);
        while (model.gameMode == GameMode.Brief)
            display();
    }

    public static void fill(Cont c, params CompCode[] codes)
    {
        foreach (CompCode code in codes)
        {
            Comps comps = new Comps();
            comps.add(code);
            c.add(comps);
        }
    }

    public static T Field<T>(object o, string name) =>
        (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

    public void Dispose()
    {
        view.mainForm.Dispose();
        controller.Dispose();
        model.Dispose();
    }
}

/// <summary>
/// Keeps the player's stored high score out of the tests' reach: what the tests write is undone.
/// </summary>
public sealed class StoredHiscore : IDisposable
{
    const string Key = GameModel.hiscoreKey;
    readonly object hiscore, hilevel;

    public StoredHiscore()
    {
        using (Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Key))
        {
            hiscore = k?.GetValue("hiscore");
            hilevel = k?.GetValue("hilevel");
        }
        clear();
    }

    public static void clear() => Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(Key, false);

    public void Dispose()
    {
        clear();
        if (hiscore != null)
        {
            using (Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Key))
            {
                k.SetValue("hiscore", hiscore);
                k.SetValue("hilevel", hilevel);
            }
        }
    }
}

[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<StoredHiscore>
{
}
