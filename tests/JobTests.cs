/*
 * Drives whole game flows end to end. Each test builds a Started game, then presses keys, runs
 * display, move and input steps by hand, and fills the containers and the feed with chosen
 * colours, so every outcome follows from a known state. Private timers, the view's bitmap and the
 * screen size are read through Started.Field. The xUnit collection "game" runs these tests one at
 * a time with RuleTests, since they share the pad's static state and the stored hiscore.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX.DirectInput;
using Xunit;

/// <summary>
/// One test a job, driven through the program's own parts as Main joins them.
/// </summary>
[Collection("game")]
public class JobTests
{
    /// <summary>
    /// Records every sound the model asks for, in order, so a test can compare the whole sequence;
    /// updates are ignored.
    /// </summary>
    class SoundLog : GameObserver
    {
        public readonly List<Sounds> played = new List<Sounds>();
        public override void update() { }
        public override void playSound(Sounds sound) => played.Add(sound);
    }

    [Fact]
    public void StartShowsTheInstructionsThenTheDemoPoursAndSteers()
    {
        using (Started game = new Started())
        {
            Assert.True(game.view.mainForm.Visible);
            Assert.Equal(GameMode.Idle, game.model.gameMode);
            Bitmap frame = Started.Field<Bitmap>(game.view, "bitmap");
            Assert.Equal(game.view.mainForm.mainPic.Width, frame.Width);
            // the first container's left wall
            Assert.Equal(Color.DarkGray.ToArgb(), frame.GetPixel((int)(0.04 * frame.Width), frame.Height * 4 / 5).ToArgb());

            // six instruction lines, one a display step, then the demo
            for (int i = 0; i < 6; i++)
                game.display();
            Assert.Equal(GameMode.Demo, game.model.gameMode);

            // The valve is over container 0 here, so one move step pours the feed's front onto the
            // two reds, making three.
            Started.fill(game.model.cont[0], CompCode.Red, CompCode.Red);
            Started.fill(game.model.feed, CompCode.Blue, CompCode.Blue, CompCode.Blue, CompCode.Blue, CompCode.Blue);
            game.move();
            Assert.Equal(3, game.model.cont[0].size());
            // One input step lets the demo steer: the valve moves one container, to 1, and curcont
            // follows it.
            game.input();
            Assert.Equal(1, game.model.valve.pos);
            Assert.Same(game.model.cont[1], game.model.curcont);
        }
    }

    [Fact]
    public void SChoosesTheLevelOverTheContainers()
    {
        using (Started game = new Started())
        {
            game.key(Keys.S);
            Assert.Equal(GameMode.SelectLevel, game.model.gameMode);
            // Right steps the valve from container 1 to 2, which stands for level 3, whose red
            // target is 0.7.
            game.key(Keys.Right);
            Assert.Equal(3, game.model.level);
            game.key(Keys.S);
            Assert.Equal(GameMode.Brief, game.model.gameMode);
            Assert.Equal(0.7f, game.model.objRedPurity, 3);
            game.display();
            Assert.Equal(GameMode.Play, game.model.gameMode);
        }
    }

    [Fact]
    public void PlayPoursUnderTheValveScoresAndCompletesTheLevel()
    {
        using (Started game = new Started())
        {
            game.play(1);
            GameModel model = game.model;
            Assert.Equal(1, model.level);
            // Right puts the valve over container 2, so the blue front of the feed pours there:
            // one blue in ten gives blue purity 0.1 and a total score of 1000.
            game.key(Keys.Right);
            Started.fill(model.feed, CompCode.Blue, CompCode.Red, CompCode.Red, CompCode.Red, CompCode.Red);
            game.move();
            Assert.Equal(CompCode.Blue, model.cont[2].purityComp);
            Assert.Equal(1000, model.getTotScore());
            Assert.Equal(0.1f, model.bluePurity, 3);

            // Five reds and five yellows, and the earlier blue plus three more plus the next pour
            // make five blues, so each colour reaches five of ten, enough for level 1.
            Started.fill(model.cont[0], CompCode.Red, CompCode.Red, CompCode.Red, CompCode.Red, CompCode.Red);
            Started.fill(model.cont[1], CompCode.Yellow, CompCode.Yellow, CompCode.Yellow, CompCode.Yellow, CompCode.Yellow);
            Started.fill(model.cont[2], CompCode.Blue, CompCode.Blue, CompCode.Blue);
            // Left then Right leave the valve over container 2 again.
            game.key(Keys.Left);
            game.key(Keys.Right);
            model.feed.clear();
            Started.fill(model.feed, CompCode.Blue, CompCode.Red, CompCode.Red, CompCode.Red, CompCode.Red);
            model.totcomps = 1;
            game.move();
            Assert.Equal(GameMode.NextLevel, model.gameMode);
            int total = model.getTotScore();

            // One display step opens level 2's briefing: the total gains 10000, the move timer
            // runs faster than level 1's interval, and the containers are emptied.
            game.display();
            Assert.Equal(GameMode.Brief, model.gameMode);
            Assert.Equal(2, model.level);
            Assert.Equal(0.6f, model.objBluePurity, 3);
            Assert.Equal(total + 10000, model.getTotScore());
            Assert.True(Started.Field<Timer>(model, "moveTimer").Interval < model.defMoveInterval);
            Assert.Equal(0, model.cont[2].size());
        }
    }

    [Fact]
    public void HelpLevelGuidesToTheSuggestedContainer()
    {
        using (Started game = new Started())
        {
            game.play(0);
            Assert.Equal(0, game.model.level);
            Assert.Equal(GameMode.Play, game.model.gameMode);
            // The valve starts over container 0 on the help level, so the blue goes there and the
            // red behind it is guided to the next empty container, 1.
            Started.fill(game.model.feed, CompCode.Blue, CompCode.Red, CompCode.Empty, CompCode.Empty, CompCode.Empty);
            game.move();
            // the blue went into the first container, so the red is guided to the next empty one
            Assert.Equal(1, game.model.guideCont);
        }
    }

    [Fact]
    public void PPausesAndResumesOnlyDuringPlay()
    {
        using (Started game = new Started())
        {
            // The move timer is private; whether it runs shows whether play is paused.
            Timer moveTimer = Started.Field<Timer>(game.model, "moveTimer");
            // P is ignored outside play, so Idle stays unpaused.
            game.key(Keys.P);
            Assert.False(game.model.pauseMode);
            game.play(1);
            game.key(Keys.P);
            Assert.True(game.model.pauseMode);
            Assert.False(moveTimer.Enabled);
            game.key(Keys.P);
            Assert.False(game.model.pauseMode);
            Assert.True(moveTimer.Enabled);

            // a game ended while paused leaves the next one unpaused
            game.key(Keys.P);
            game.key(Keys.Escape);
            // Display steps carry the game over and debrief screens on until the demo starts.
            while (game.model.gameMode != GameMode.Demo)
                game.display();
            game.play(1);
            Assert.False(game.model.pauseMode);
        }
    }

    [Fact]
    public void EscEndsTheGameThenTheTotalsThenTheDemo()
    {
        using (Started game = new Started())
        {
            game.play(1);
            game.key(Keys.Escape);
            Assert.Equal(GameMode.GameOver, game.model.gameMode);
            // Each display step moves one screen on: game over to debrief, which has stored the
            // one level played, then two more steps reach the demo.
            game.display();
            Assert.Equal(GameMode.Debrief, game.model.gameMode);
            Assert.Equal(1, game.model.levelPurities.size());
            game.display();
            game.display();
            Assert.Equal(GameMode.Demo, game.model.gameMode);
        }
    }

    [Fact]
    public void HiscoreIsStoredAndReadAtTheNextStart()
    {
        // Clears the stored hiscore first, so a score kept from an earlier run cannot change the
        // starting 0.
        StoredHiscore.clear();
        using (Started game = new Started())
        {
            Assert.Equal(0, game.model.hiscore);
            game.play(1);
            // One red poured into container 1, under the valve, scores 1000 and beats the cleared
            // hiscore, so Escape ends in the hiscore form of game over.
            Started.fill(game.model.feed, CompCode.Red, CompCode.Red, CompCode.Red, CompCode.Red, CompCode.Red);
            game.move();
            game.key(Keys.Escape);
            Assert.Equal(GameMode.GameOver_Hiscore, game.model.gameMode);
        }
        // A fresh model reads back the stored score and the level it was made on.
        using (GameModel next = new GameModel())
        {
            Assert.Equal(1000, next.hiscore);
            Assert.Equal(1, next.hilevel);
        }
    }

    [Fact]
    public void WindowResizesAndClosingStopsTheTimers()
    {
        using (Started game = new Started())
        {
            Bitmap before = Started.Field<Bitmap>(game.view, "bitmap");
            game.view.mainForm.ClientSize = new Size(400, 300);
            // The screen size is one pixel less than the new 400 by 300 client area each way.
            Assert.Equal(new Point(399, 299), Started.Field<Point>(game.view, "screensize"));
            // The bitmap held from before the resize has been disposed, and a disposed GDI+ bitmap
            // throws ArgumentException when its Width is read.
            Assert.Throws<ArgumentException>(() => before.Width);
            // Closing the window calls the controller's exit, which leaves both timers stopped.
            game.view.mainForm.Close();
            Assert.False(Started.Field<Timer>(game.controller, "inputTimer").Enabled);
            Assert.False(Started.Field<Timer>(game.model, "moveTimer").Enabled);
        }
    }

    [Fact]
    public void PadButtonStartsAndAHeldHatStepsOnce()
    {
        using (Started game = new Started())
        {
            // The pad state is static and shared by every device, so the finally block releases
            // the button and centres the hat for the tests that follow.
            try
            {
                // Button 2 starts level selection; holding it through a second input step does not
                // act again.
                Device.SetButton(2, true);
                game.input();
                Assert.Equal(GameMode.SelectLevel, game.model.gameMode);
                game.input();
                Assert.Equal(GameMode.SelectLevel, game.model.gameMode);

                // 9000 is the hat pushed right, 90 degrees; held over three input steps it moves
                // the valve only one container, from 1 to 2.
                Device.SetPointOfView(9000);
                game.input();
                game.input();
                game.input();
                Assert.Equal(2, game.model.valve.pos);
            }
            finally
            {
                Device.SetButton(2, false);
                Device.SetPointOfView(-1);
            }
        }
    }

    [Fact]
    public void PourOverflowAndGameOverPlayTheirSounds()
    {
        using (Started game = new Started())
        {
            SoundLog log = new SoundLog();
            game.model.registerGameObserver(log);
            game.play(1);
            Assert.Equal(new[] { Sounds.Start }, log.played.ToArray());
            // Container 1 holds ten portions with a black first, so it is full and the next pour
            // overflows it.
            Started.fill(game.model.cont[1], CompCode.Black, CompCode.Red, CompCode.Red, CompCode.Red, CompCode.Red,
                CompCode.Red, CompCode.Red, CompCode.Red, CompCode.Red, CompCode.Red);
            Started.fill(game.model.feed, CompCode.Red, CompCode.Red, CompCode.Red, CompCode.Red, CompCode.Red);
            game.move();
            // The pour, the overflow and the game's end each play a sound, in that order, after
            // the start sound.
            Assert.Equal(new[] { Sounds.Start, Sounds.LiqMove, Sounds.LiqOverflow, Sounds.GameOver }, log.played.ToArray());
            Assert.Equal(GameMode.GameOver, game.model.gameMode);
        }
    }
}
