using System.Windows.Forms;

/// <summary>
/// Told by the model when the game changed and when a sound is due.
/// </summary>
internal abstract class GameObserver
{
    public abstract void update();
    public abstract void playSound(Sounds sound);
}

/// <summary>
/// Told by the model when the player's control starts or stops.
/// </summary>
internal abstract class ControlObserver
{
    public abstract void setActiveControl(bool set);
}

/// <summary>
/// What the window hands on to the controller: keys, resizing and closing.
/// </summary>
internal abstract class GameControllerInterface : ControlObserver
{
    public abstract void keyDown(Keys keys);
    public abstract void resizeView();
    public abstract void exit();
}
