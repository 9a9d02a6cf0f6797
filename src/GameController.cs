/*
 * Polls the game pad every 50 ms and turns its pushes and key presses into model changes: valve
 * moves, leaving Idle or Demo, level selection, pause and game over. The constructor builds the
 * input reader and the view, shows the window, registers with the model and starts the timer.
 * setActiveControl decides whether player input or the model's demoDx moves the valve. Each tick
 * ends by asking the model to update the view.
 */
using System;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectInput;
using System.Windows.Forms;

class GameController:GameControllerInterface, IDisposable
{
    GameModelInterface model;
    GameView view;
    GameInput gameInput;
    System.Windows.Forms.Timer inputTimer;
    /// <summary>
    /// Set through setActiveControl; while false, pushes keep adding up in gameInput instead of
    /// moving the valve.
    /// </summary>
    bool activeControl;

    public GameController(GameModelInterface model0)
    {
        model=model0;
        gameInput=new GameInput();
        view=new GameView(model,this);
        view.createView();
        model.registerControlObserver(this);

        inputTimer=new System.Windows.Forms.Timer();
        inputTimer.Interval=50;
        inputTimer.Tick+=inputTimer_Tick;
        inputTimer.Start();
    }

    public void inputTimer_Tick(object sender,System.EventArgs e)
    {
      int paddx;
      bool ctrlMove=false;
       gameInput.Poll();
       if(activeControl)
       {
          paddx=gameInput.popPaddx();
          model.valve.update(paddx);
          if(paddx != 0)
          {
            ctrlMove=true;
          }
          else
          {
            ctrlMove=false;
          }
       }
       else //polite demo control
       {
            if(model.gameMode==GameMode.Demo)
            {
                   model.valve.update(model.demoDx);
                   model.demoDx=0;
            }
       }
       // Reads the container after any valve move, so curcont always matches this tick's valve
       // position.
       model.curcont=model.cont[model.valve.pos];

       if(model.gameMode == GameMode.Demo || model.gameMode==GameMode.Idle)
       {
            if(gameInput.popStartReq() == true)
            {
                model.setGameMode(GameMode.StartPlay);
            }
       }
       else if(model.gameMode==GameMode.SelectLevel)
       {         
            if(ctrlMove)
            {
                   // Valve positions map to odd levels: position 2 gives level 3, and position 3
                   // gives level 5.
                   model.level=model.valve.pos*2-1;
                   model.setObjectives();
            }

            if(gameInput.popStartReq() == true)
            {
                   model.level=model.valve.pos*2-1;
                   model.init();
                   model.setGameMode(GameMode.Brief);
            }
       }

       model.updateView();
    }

    public override void keyDown(Keys keys)
    {
        if(keys == Keys.S)
        {
          // S counts as the first pad button going down, so popStartReq reports it as a start
          // request on the next tick.
          gameInput.buttonsReq[0]=true;
        }

        if(model.gameMode == GameMode.Play)
        {
          if(keys == Keys.Escape)
          {
            model.setGameMode(GameMode.GameOver);
          }

          if(keys == Keys.P)
          {
            model.togglePause();
          }
        }

        if(keys == Keys.Right)
        {
          // Arrow keys add to the same step count as the pad; a tick uses it only while control is
          // active.
          gameInput.paddx++;
        }

        if(keys == Keys.Left)
        {
          gameInput.paddx--;
        }
    }

    public override void resizeView()
    {
      view.resize();
    }

    public override void exit()
    {
      // The input timer stops before the model's timers, so no tick runs against a stopped model.
      inputTimer.Stop();
      model.stopGameTimers();
      Application.Exit();
    }

   public override void setActiveControl(bool set)
    {
        if(set == true && activeControl == false)
        {
            // Turning control on drops queued steps and start requests, so old input can't move
            // the valve at once.
            gameInput.clear();
            Module1.resetTimer(inputTimer);
        }

        activeControl=set;
    }

    public void ReleaseManagedState()
    {
    }

    protected virtual void Dispose(bool disposing)
    {
        if(disposing)
        {
            try
            {
                ReleaseManagedState();
            }
            finally
            {
                inputTimer.Dispose();
            }
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

}
