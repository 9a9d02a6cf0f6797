/*
 * Runs the game: each move timer tick adds randomly coloured components to a feed, moves them into
 * the container under the valve, rescores the containers and checks the level's purity targets,
 * while the display timer only triggers redraws. setGameMode changes the game state, starts or
 * stops the timers and saves a new high score to the registry. updateGameMode advances the
 * transitional states, such as Brief to Play, NextLevel to Brief and GameOver to Debrief. Views
 * and controls register as observers and are told to redraw, play sounds or enable input. In demo
 * mode the same tick also picks a container for the next component and sets a valve direction in
 * demoDx.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

class GameModel : GameModelInterface
{
    private readonly ArrayList gameObservers = new ArrayList();
    private readonly ArrayList controlObservers = new ArrayList();


    // The move timer generates the moving elements of the game;
    // the display timer causes the display to draw in the odd timer steps
    private readonly System.Windows.Forms.Timer moveTimer = new System.Windows.Forms.Timer();
    private readonly System.Windows.Forms.Timer displayTimer = new System.Windows.Forms.Timer();

    // random number generator used to determine whether the next component is added, and its color
    private readonly System.Random rnd = new System.Random();

    // where the high score is kept, read at start and written at game over
    internal const string hiscoreKey = @"Software\SepaRate";

    /// <summary>
    /// One container per colour code side by side along the bottom, the feed at the top centre and
    /// the valve between them; the stored high score is read back.
    /// </summary>
    public GameModel()
    {
        // With Max at 5 this gives four containers, one per non-Empty code.
        maxCont = (int)CompCode.Max - 1;
        cont = new Cont[maxCont];
        for (int i = 0; i < maxCont; i++)
            cont[i] = new Cont(new RectangleF(0.04f + i * 0.24f, 0.6f, 0.2f, 0.38f), 10, false);
        feed = new Cont(new RectangleF(0.42f, 0.04f, 0.16f, 0.3f), 5, true);
        valve = new Valve(maxCont, new RectangleF(0.42f, 0.34f, 0.16f, 0.26f));
        // curcont is the container the feed pours into; it is read from the valve position here
        // and again in reset.
        curcont = cont[valve.pos];

        moveTimer.Interval = defMoveInterval;
        moveTimer.Tick += moveTimer_Tick;
        displayTimer.Interval = 2000;
        displayTimer.Tick += displayTimer_Tick;

        // A missing key leaves both values at their defaults; the casts expect integers, which is
        // how setGameMode writes them.
        Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(hiscoreKey);
        if (k != null)
        {
            hiscore = (int)k.GetValue("hiscore", 0);
            hilevel = (int)k.GetValue("hilevel", 0);
            k.Close();
        }
    }

    /// <summary>
    /// setGameMode calls this after storing the new mode, so StartPlay starts at level 1 and
    /// StartDemo at level 0, which setObjectives gives the easy demo targets.
    /// </summary>
    public void reset()
    {
        moveTimer.Interval = defMoveInterval;

        valve.pos = 0;
        curcont = cont[valve.pos];
        levelPurities.clear();

        if (gameMode == GameMode.StartPlay)
            level = 1;
        else
            level = 0;

        score = 0;
        extrascore = 0;
        pauseMode = false;
        init();
    }

    /// <summary>
    /// Shared per-level reset used by reset and nextLevel; it empties the feed and containers,
    /// clears the guide marker and measured purities, then sets the targets for the current level.
    /// </summary>
    public override void init()
    {
        feed.clear();
        for (int i = 0; i < cont.Length; i++)
            cont[i].reset();

        guideCont = -1;
        // At 1, the first tick only counts this down to 0, and the second tick produces the first
        // batch of components.
        totcomps = 1;

        redPurity = 0f;
        yelPurity = 0f;
        bluePurity = 0f;
        setObjectives();

    }

    /// <summary>
    /// Banks the finished level before advancing; for example, finishing level 2 with 35000 points
    /// adds 35000 + 20000 to extrascore, then level becomes 3 with score 0.
    /// </summary>
    public void nextLevel()
    {
        extrascore += score;
        extrascore += level * 10000;
        score = 0;
        level += 1;
        init();
        setObjectives();
    }

    /// <summary>
    /// Level 0 needs 0.2 red, no yellow and 0.2 blue; from level 1 each target is 0.5 +
    /// (level-1)/10, so 0.5 at level 1, 0.7 at level 3 and capped at 1.0 from level 6.
    /// </summary>
    public override void setObjectives()
    {
        if (level < 0)
            level = 0;
        if (level == 0)
        {
            objRedPurity = 0.2f;
            objYelPurity = 0.0f;
            objBluePurity = 0.2f;
        }
        else
        {
            objRedPurity = (float)(0.5 + (level - 1) / 10d);
            if (objRedPurity > 1)
                objRedPurity = 1f;
            objYelPurity = (float)(0.5 + (level - 1) / 10d);
            if (objYelPurity > 1)
                objYelPurity = 1f;
            objBluePurity = (float)(0.5 + (level - 1) / 10d);
            if (objBluePurity > 1)
                objBluePurity = 1f;
        }

        // Level 1 keeps the default interval, level 6 halves it, and level 0 divides by 0.8,
        // making demo moves 1.25 times slower.
        moveTimer.Interval = (int)(defMoveInterval / (1d + (level - 1) / 5d));
    }

    /// <summary>
    /// Totals each colour's purity across all containers whose purityComp matches it, so two
    /// containers of the same colour can together exceed 1.
    /// </summary>
    public void checkObjectives()
    {
        float purity;
        float oldred, oldyel, oldblue;

        oldred = redPurity;
        oldyel = yelPurity;
        oldblue = bluePurity;

        redPurity = 0f;
        yelPurity = 0f;
        bluePurity = 0f;
        for (int n = 0; n < maxCont; n++)
        {
            purity = cont[n].purity;
            switch (cont[n].purityComp)
            {
                case CompCode.Red:
                    redPurity += purity;
                    break;
                case CompCode.Yellow:
                    yelPurity += purity;
                    break;
                case CompCode.Blue:
                    bluePurity += purity;
                    break;
            }
        }

        // The non-short-circuit & still compares all three colours; meeting all targets records
        // the level as completed and enters NextLevel, which stops the timers.
        if (redPurity >= objRedPurity & yelPurity >= objYelPurity & bluePurity >= objBluePurity)
        {
            storeLevelPurity(true);
            // queue up one step - the model state must allow the display to update, before raising the dialog
            setGameMode(GameMode.NextLevel);
        }

        // Each recent flag is set only on the check where that colour first crosses its target,
        // and is cleared again on the next check.
        if (oldred < objRedPurity & redPurity >= objRedPurity)
            recentObjRed = true;
        else
            recentObjRed = false;
        if (oldyel < objYelPurity & yelPurity >= objYelPurity)
            recentObjYel = true;
        else
            recentObjYel = false;
        if (oldblue < objBluePurity & bluePurity >= objBluePurity)
            recentObjBlue = true;
        else
            recentObjBlue = false;

        if (recentObjRed || recentObjYel || recentObjBlue)
        {
            // retrigger the timer to start a new hold interval
            Module1.resetTimer(displayTimer);
        }
    }

    /// <summary>
    /// Used by setGameMode for Brief and Demo, and when unpausing.
    /// </summary>
    public void startGameTimers()
    {
        Module1.resetTimer(moveTimer);
        Module1.resetTimer(displayTimer);
    }

    /// <summary>
    /// The display timer is reset rather than stopped, so the view keeps redrawing while moves are
    /// halted.
    /// </summary>
    public override void stopGameTimers()
    {
        moveTimer.Stop();
        Module1.resetTimer(displayTimer);
    }

    /// <summary>
    /// Pause only toggles during Play; in any other mode the call does nothing.
    /// </summary>
    public override void togglePause()
    {
        if (gameMode == GameMode.Play)
        {
            pauseMode = !pauseMode;
            if (pauseMode)
                stopGameTimers();
            else
                startGameTimers();
        }
    }

    /// <summary>
    /// Order matters: the mode is stored before reset runs so reset can choose the level, and the
    /// start modes are replaced by SelectLevel or Demo before the timer rules below are applied.
    /// </summary>
    public override void setGameMode(GameMode gameMode0)
    {
        Microsoft.Win32.RegistryKey k = null;

	    gameMode = gameMode0;

        if (gameMode == GameMode.StartPlay || gameMode == GameMode.StartDemo)
        {
            if (gameMode == GameMode.StartPlay)
                setActiveControl(true);
            reset();
        }

        if (gameMode == GameMode.Brief)
        {
            // initialize these so that timer start blinks with the proper color
            recentObjRed = true;
            recentObjYel = true;
            recentObjBlue = true;

            playSound(Sounds.Start);
        }

        if (gameMode == GameMode.StartPlay)
        {
            // StartPlay is never left as the current mode; the game waits in SelectLevel with its
            // timers stopped.
            gameMode = GameMode.SelectLevel;
            // default - move the valve to the second container
            valve.pos = 1;
        }
        else
        {
            if (gameMode == GameMode.StartDemo)
                gameMode = GameMode.Demo;
        }

        // stop the move timer when in between level states (this must be started again by a view event)
        if (gameMode == GameMode.Brief || gameMode == GameMode.Demo)
        {
            startGameTimers();
        }
        else
        {
            // Play and Debrief leave the timers unchanged; Play follows Brief, which has already
            // started them.
            if (gameMode == GameMode.SelectLevel || gameMode == GameMode.NextLevel || gameMode == GameMode.GameOver || gameMode == GameMode.Idle)
                stopGameTimers();
        }

        if (gameMode == GameMode.GameOver)
        {

            setActiveControl(false);
            storeLevelPurity(false);


            // level > 0 excludes demo sessions, which run at level 0, from the high score.
            if (getTotScore() > hiscore && level > 0)
            {
                hiscore = getTotScore();
                hilevel = level;

                k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(hiscoreKey);
                k.SetValue("hiscore", hiscore);
                k.SetValue("hilevel", hilevel);
                k.Close();

                gameMode = GameMode.GameOver_Hiscore;
            }

            playSound(Sounds.GameOver);

        }

        // displayn counts display ticks since the last mode change.
        Module1.resetTimer(displayTimer);
        displayn = 0;

        updateView();
    }

    /// <summary>
    /// Appends a summary of the level to levelPurities; for example, a completed level 3 with score
    /// 42000 and one container at purity 1.0 records 42000 + 30000 + 10000 = 82000.
    /// </summary>
    public void storeLevelPurity(bool levelCompleted)
    {
        LevelPurity lp = new LevelPurity();

        lp.level = level;
        lp.totScore = score;
        // add level reward if level was completed
        if (levelCompleted)
            lp.totScore += level * 10000;
        for (int i = 0; i < cont.Length; i++)
        {
            switch (cont[i].purityComp)
            {
                case CompCode.Red:
                    lp.totRedPurity += cont[i].purity;
                    break;
                case CompCode.Yellow:
                    lp.totYelPurity += cont[i].purity;
                    break;
                case CompCode.Blue:
                    lp.totBluePurity += cont[i].purity;
                    break;
            }

            // increase total score for any 100% or 1.0 container
            if (cont[i].purity >= 1d)
                lp.totScore += 10000;
        }

        // add some level scoring and stats

        lp.completed = levelCompleted;

        levelPurities.push_back(lp);
    }

    /// <summary>
    /// Moves past states that wait for the view: Brief becomes Play, NextLevel raises the level and
    /// returns to Brief, and GameOver or Debrief leads back into the demo.
    /// </summary>
    public override void updateGameMode()
    {
        switch (gameMode)
        {
            case GameMode.Idle:
            case GameMode.Debrief:
                setGameMode(GameMode.StartDemo);
                break;
            case GameMode.StartDemo:
                //Do Nothing, this state exists only to signal the MainFrm to reset game local data and reconfigure the screen
                break;
            case GameMode.Demo:
                break; // Do Nothing
            case GameMode.StartPlay:
                //Do Nothing, this state exists only to signal the MainFrm to reset game local data and reconfigure the screen
                break;
            case GameMode.SelectLevel:
                break; // Do Nothing
            case GameMode.Brief:
                recentObjRed = false;
                recentObjYel = false;
                recentObjBlue = false;
                setGameMode(GameMode.Play);
                break;
            case GameMode.NextLevel:
                // increment the level and set the objectives for the level
                // this update to the view provides for a level label animation to read level numbers
                nextLevel();
                setGameMode(GameMode.Brief);
                break;
            case GameMode.Play:
                break; // Do Nothing
            case GameMode.GameOver:
            case GameMode.GameOver_Hiscore:
                setGameMode(GameMode.Debrief);
                break;
        }
    }

    public override int getTotScore()
    {
        return score + extrascore;
    }

    /// <summary>
    /// Scores each container at 100 points per rounded purity percent, plus 10000 if it is pure; a
    /// container at 0.756 gives 7600, and one at 1.0 gives 20000.
    /// </summary>
    public void updateScore()
    {
        int i, pi100;
        int newscore = 0;

        // score is only computed during play mode
        if (gameMode != GameMode.Play && gameMode != GameMode.NextLevel)
            return;

        for (i = 0; i < maxCont; i++)
        {
            // compute a integer percentage (0-100%) of the remaining container purity
            pi100 = (int)System.Math.Round(cont[i].purity * 100d);
            newscore = newscore + pi100 * 100;
            if (cont[i].purity >= 1d)
                newscore += 10000;
        }
        // The change is passed to the current container with setDScore, which is called only when
        // the score actually changed.
        deltascore = newscore - score;
        if (deltascore != 0)
            curcont.setDScore(deltascore);

        score = newscore;
    }

    /// <summary>
    /// Each move tick adds the next components to the feed, tries to move the feed into the current
    /// container, handles scoring and overflow, and recomputes the demo steering.
    /// </summary>
    public void moveTimer_Tick(object sender, EventArgs e)
    {
        CompCode compMin = default(CompCode);
        int i, nMax, nComps;
        Comps comps = new Comps();

        // always generate at least one new element

        bool redFlag = false;
        bool yelFlag = false;
        bool blueFlag = false;
        bool blackFlag = false;

        for (i = 0; i < maxCont; i++)
        {
            // reset the cont's display state
            cont[i].resetDisplay();

            // isFull returns a number, and any non-zero value counts as full; a full container
            // blocks its purity colour from the next batch.
            if (cont[i].isFull() != 0d)
            {
                switch (cont[i].purityComp)
                {
                    case CompCode.Red:
                        redFlag = true;
                        break;
                    case CompCode.Yellow:
                        yelFlag = true;
                        break;
                    case CompCode.Blue:
                        blueFlag = true;
                        break;
                    case CompCode.Black:
                        blackFlag = true;
                        break;
                }
            }
        }

        // nMax is the number of colours that can still be produced, from 0 to 4.
        nMax = 0;
        if (!redFlag)
            nMax += 1;
        if (!yelFlag)
            nMax += 1;
        if (!blueFlag)
            nMax += 1;
        if (!blackFlag)
            nMax += 1;

        // Batches are produced only when the countdown reaches zero; a batch needs at least two
        // components, or fewer if fewer colours are allowed.
        if (totcomps <= 0)
        {
            totcomps = 0;

            nComps = 2;
            if (nComps > nMax)
                nComps = nMax;

            // Each attempt rerolls the whole batch: red, yellow and blue each have a 0.3 chance
            // and black 0.1. The loop repeats until the size is reached, and is skipped when nMax
            // is 0, leaving the batch empty.
            while (totcomps < nComps)
            {
                totcomps = 0;
                comps.clear();
                if (rnd.NextDouble() < 0.3 & !redFlag)
                {
                    comps.add(CompCode.Red);
                    totcomps += 1;
                }
                if (rnd.NextDouble() < 0.3 & !yelFlag)
                {
                    comps.add(CompCode.Yellow);
                    totcomps += 1;
                }
                if (rnd.NextDouble() < 0.3 & !blueFlag)
                {
                    comps.add(CompCode.Blue);
                    totcomps += 1;
                }
                if (rnd.NextDouble() < 0.1 & !blackFlag)
                {
                    comps.add(CompCode.Black);
                    totcomps += 1;
                }
            }
        }
        else
        {
            // After a batch of k components, the next k ticks only count down, so batches arrive
            // every k+1 ticks.
            totcomps -= 1;
        }
        // On countdown ticks, comps is still empty when it is added.
        feed.add(comps);

        // Sounds, score and objective checks happen only when something actually moved, and only
        // outside demo and idle.
        if (feed.checkMove(curcont))
        {
            if (gameMode != GameMode.Demo & gameMode != GameMode.Idle)
            {
                playSound(Sounds.LiqMove);
                updateScore();
                checkObjectives();
            }

            // Overflow ends a real game, but a demo just returns to Idle.
            if (curcont.isOverFull() != 0d)
            {
                if (gameMode != GameMode.Demo & gameMode != GameMode.Idle)
                {
                    playSound(Sounds.LiqOverflow);

                    setGameMode(GameMode.GameOver);
                }
                else
                {
                    setGameMode(GameMode.Idle);
                }
            }
        }

        /* this is an expert system (is currently named expert system01) */
        demoCont = 1;
        // Takes the code of the first component in the first non-empty feed slot; if every slot is
        // empty, compMin stays Empty and demoCont stays 1.
        for (i = 0; i < feed.size(); i++)
        {
            if (feed[i].size() > 0)
            {
                compMin = feed[i][0].code;
                break;
            }
        }
        if (compMin > CompCode.Empty)
        {
            // Picks the first container that already holds this colour or is empty, falling back
            // to the last container; for example, with containers Red, Blue, Empty, Empty and a
            // yellow component, the choice is 2.
            for (i = 0; i < maxCont - 1 && cont[i].purityComp != compMin && cont[i].purityComp != CompCode.Empty; i++)
            {
            }
            demoCont = i;
            guideCont = i;
        }

        // Moves one step toward the chosen container, -1, 0 or +1 per tick.
        demoDx = System.Math.Sign(demoCont - valve.pos);
        // don't pour into a full container, instead lag to the right, and if you are the last, go left
        if (cont[valve.pos + demoDx].isFull() != 0d)
        {
            // A valve that is already moving stops before a full container; a valve that is
            // already in place moves right, or left if it is at the last container.
            if (demoDx != 0)
            {
                demoDx = 0;
            }
            else
            {
                if (valve.pos < maxCont - 1)
                    demoDx = 1;
                else
                    demoDx = -1;
            }
        }
    }

    /// <summary>
    /// The 2000 ms display tick only counts and redraws; it changes no game state.
    /// </summary>
    public void displayTimer_Tick(object sender, EventArgs e)
    {
        displayn += 1;
        updateView();
    }

    /// <summary>
    /// The list allows duplicates, and an observer registered twice is notified twice.
    /// </summary>
    public override void registerGameObserver(GameObserver observer)
    {
        gameObservers.Add(observer);
    }

    public override void unregisterGameObserver(GameObserver observer)
    {
        gameObservers.Remove(observer);
    }

    /// <summary>
    /// Notifies every registered game observer, in registration order.
    /// </summary>
    public override void updateView()
    {
        foreach (GameObserver observer in gameObservers)
            observer.update();
    }

    public void playSound(Sounds sound)
    {
        foreach (GameObserver observer in gameObservers)
            observer.playSound(sound);
    }

    public override void registerControlObserver(ControlObserver observer)
    {
        controlObservers.Add(observer);
    }

    public override void unregisterControlObserver(ControlObserver observer)
    {
        controlObservers.Remove(observer);
    }

    /// <summary>
    /// Enables or disables player input on every control observer; setGameMode enables it on
    /// StartPlay and disables it on GameOver.
    /// </summary>
    public void setActiveControl(bool set)
    {
        foreach (ControlObserver observer in controlObservers)
            observer.setActiveControl(set);
    }

    public void ReleaseManagedState()
    {

    }

    /// <summary>
    /// The timers are disposed only on an explicit dispose, after the base class has done its own
    /// cleanup.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            ReleaseManagedState();
        }
        base.Dispose(disposing);
        if (disposing)
        {
            displayTimer.Dispose();
            moveTimer.Dispose();
        }
    }
}
