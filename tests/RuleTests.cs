/*
 * Checks the rules under the jobs one part at a time. Containers are built alone on the unit
 * square. GameModel instances are given a mode and level directly, and their scoring and objective
 * methods are called by hand. GameInput is polled against the shared pad. CompCode values are
 * imported statically.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX.DirectInput;
using Xunit;
using static CompCode;

/// <summary>
/// The rules the jobs rest on: containers, scoring, objectives, level choice, modes and the pad.
/// </summary>
[Collection("game")]
public class RuleTests
{
    static readonly RectangleF rect = new RectangleF(0, 0, 1, 1);

    [Fact]
    public void PurityIsTheDominantColourAndBlackSpoilsIt()
    {
        // Capacity 10: two reds and a blue make red dominant at 2 of 10, purity 0.2.
        Cont c = new Cont(rect, 10, false);
        Started.fill(c, Red, Red, Blue);
        Assert.Equal(Red, c.purityComp);
        Assert.Equal(0.2f, c.purity, 3);
        Assert.True(c.purityChanged);

        // A second blue ties two with two and red, the earlier colour, stays dominant; a third
        // blue takes over at 3 of 10, which is 0.3.
        Started.fill(c, Blue);
        Assert.Equal(Red, c.purityComp);
        Started.fill(c, Blue);
        Assert.Equal(Blue, c.purityComp);
        Assert.Equal(0.3f, c.purity, 3);

        // A black portion makes black the dominant code and purity 0.
        Started.fill(c, Black);
        Assert.Equal(Black, c.purityComp);
        Assert.Equal(0f, c.purity);

        // After reset an empty portion adds nothing: size stays 0 and the purity code is Empty.
        c.reset();
        c.add(new Comps());
        Assert.Equal(0, c.size());
        Assert.Equal(Empty, c.purityComp);
    }

    [Fact]
    public void FeedPoursItsFrontWhenOverFullAndSpreadsMixedPortions()
    {
        // A feed of capacity 3 holding one red-and-blue portion and two empty ones.
        Cont feed = new Cont(rect, 3, true);
        Cont target = new Cont(rect, 10, false);
        Comps mixed = new Comps();
        mixed.add(Red);
        mixed.add(Blue);
        feed.add(mixed);
        feed.add(new Comps());
        feed.add(new Comps());

        // At capacity nothing pours, but the mixed portion is spread: red stays in the front
        // portion and blue moves into the next one.
        Assert.False(feed.checkMove(target));
        Assert.Equal(Red, feed[0][0].code);
        Assert.Equal(Blue, feed[1][0].code);

        // A fourth portion makes the feed over full, so its red front pours into the target and
        // the feed is back to 3.
        feed.add(new Comps());
        Assert.True(feed.checkMove(target));
        Assert.Equal(3, feed.size());
        Assert.Equal(Red, target.purityComp);

        // The second pour moves the blue portion; after that the front is empty, so the third pour
        // moves nothing, reports false, and the target keeps 2.
        feed.add(new Comps());
        feed.checkMove(target);
        feed.add(new Comps());
        Assert.False(feed.checkMove(target));
        Assert.Equal(2, target.size());
    }

    [Fact]
    public void AnOverFullContainerTakesNoMore()
    {
        // Capacity 2: two reds fill it exactly, a third makes it over full, and the fourth is
        // refused, leaving 3.
        Cont c = new Cont(rect, 2, false);
        Started.fill(c, Red, Red);
        Assert.Equal(1f, c.isFull());
        Assert.Equal(0f, c.isOverFull());
        Started.fill(c, Red, Red);
        Assert.Equal(3, c.size());
        Assert.Equal(1f, c.isOverFull());
    }

    [Fact]
    public void TargetsRiseWithTheLevelUpToFull()
    {
        using (GameModel m = new GameModel())
        {
            // A negative level is raised to 0, the help level, whose targets ask for red 0.2 and
            // no yellow.
            m.level = -1;
            m.setObjectives();
            Assert.Equal(0, m.level);
            Assert.Equal(0f, m.objYelPurity);
            Assert.Equal(0.2f, m.objRedPurity, 3);
            // Targets seen for levels 2, 3 and 4 are 0.6, 0.7 and 0.8; by level 8 the target would
            // pass 1, and it is held at 1.
            m.level = 4;
            m.setObjectives();
            Assert.Equal(0.8f, m.objBluePurity, 3);
            m.level = 8;
            m.setObjectives();
            Assert.Equal(1f, m.objYelPurity);
        }
    }

    [Fact]
    public void ScoreCountsPurityWithABonusPerPureContainerOnlyInPlay()
    {
        using (GameModel m = new GameModel())
        {
            m.gameMode = GameMode.Play;
            m.level = 2;
            // At level 2 the full red container alone scores 20000; the second container holds
            // black, so its purity and score are 0.
            Started.fill(m.cont[0], Red, Red, Red, Red, Red, Red, Red, Red, Red, Red);
            Started.fill(m.cont[1], Blue, Blue, Black);
            m.updateScore();
            Assert.Equal(20000, m.score);
            Assert.Equal(20000, m.cont[0].dscore);

            // Storing the level records a total of 50000 against the score of 20000, and red
            // purity 1 from the one full red container.
            m.storeLevelPurity(true);
            Assert.Equal(50000, m.levelPurities[0].totScore);
            Assert.Equal(1f, m.levelPurities[0].totRedPurity);

            // Outside play, a new blue changes no score.
            m.gameMode = GameMode.Demo;
            Started.fill(m.cont[2], Blue);
            m.updateScore();
            Assert.Equal(20000, m.score);

            m.storeLevelPurity(false);
            // The iterator starts at record 1, so its index 0 is that same record object.
            Assert.Same(m.levelPurities[1], new cliext.LevelPurityIterator(m.levelPurities, 1)[0]);
        }
    }

    [Fact]
    public void ObjectivesSumContainersAndFlagOnlyTheNewlyMet()
    {
        using (GameModel m = new GameModel())
        {
            m.gameMode = GameMode.Play;
            m.level = 1;
            m.setObjectives();
            // Reds in containers 0 and 3, three and two, count together toward the red target; the
            // first check flags red as newly met and the second no longer does.
            Started.fill(m.cont[0], Red, Red, Red);
            Started.fill(m.cont[3], Red, Red);
            m.checkObjectives();
            Assert.True(m.recentObjRed);
            Assert.False(m.recentObjBlue);
            m.checkObjectives();
            Assert.False(m.recentObjRed);
            Assert.Equal(GameMode.Play, m.gameMode);

            // With yellow and blue at five of ten as well, every target is met: the level is
            // stored as completed and the mode turns to NextLevel.
            Started.fill(m.cont[1], Yellow, Yellow, Yellow, Yellow, Yellow);
            Started.fill(m.cont[2], Blue, Blue, Blue, Blue, Blue);
            m.checkObjectives();
            Assert.Equal(GameMode.NextLevel, m.gameMode);
            Assert.True(m.levelPurities[0].completed);
        }
    }

    [Fact]
    public void ADemoOverflowGoesBackToIdle()
    {
        using (GameModel m = new GameModel())
        {
            // StartDemo goes straight on to Demo.
            m.setGameMode(GameMode.StartDemo);
            Assert.Equal(GameMode.Demo, m.gameMode);
            // The first container is full and the feed holds five portions, so the tick's pour
            // overflows it; in the demo this returns to Idle and stores no level record.
            Started.fill(m.cont[0], Red, Red, Red, Red, Red, Red, Red, Red, Red, Red);
            Started.fill(m.feed, Red, Red, Red, Red, Red);
            m.moveTimer_Tick(null, EventArgs.Empty);
            Assert.Equal(GameMode.Idle, m.gameMode);
            Assert.Equal(0, m.levelPurities.size());
        }
    }

    [Fact]
    public void ValvePositionsChooseHelpOrAnOddLevel()
    {
        using (Started game = new Started())
        {
            // Selection puts the valve over container 1; positions 1, 2 and 3 stand for levels 1,
            // 3 and 5, and position 0 for the help level, 0.
            game.key(Keys.S);
            Assert.Equal(1, game.model.valve.pos);
            game.key(Keys.Right);
            game.key(Keys.Right);
            game.key(Keys.Right);
            Assert.Equal(3, game.model.valve.pos);
            Assert.Equal(5, game.model.level);

            // Two Lefts from 1 stop at 0, since the valve clamps at its ends.
            game.model.valve.pos = 1;
            game.key(Keys.Left);
            game.key(Keys.Left);
            Assert.Equal(0, game.model.valve.pos);
            game.key(Keys.S);
            Assert.Equal(0, game.model.level);
            Assert.Equal(GameMode.Brief, game.model.gameMode);
            // the HELP briefing has a second line before play
            game.display();
            Assert.Equal(GameMode.Brief, game.model.gameMode);
            game.display();
            Assert.Equal(GameMode.Play, game.model.gameMode);
        }
    }

    [Fact]
    public void PadPushesStepOnceEachWayAndButtonsGiveOneStart()
    {
        GameInput input = new GameInput();
        // The pad is static and shared, so finally centres the hat and releases the buttons for
        // the other tests.
        try
        {
            // 27000 is the hat pushed left; held over two polls it still counts as one step, -1.
            Device.SetPointOfView(27000);
            input.Poll();
            input.Poll();
            Assert.Equal(-1, input.paddx);
            // Pushing right then adds +1, so the step popped is 0; 18000, down, then gives a
            // vertical step of 1.
            Device.SetPointOfView(9000);
            input.Poll();
            Assert.Equal(0, input.popPaddx());
            Device.SetPointOfView(18000);
            input.Poll();
            Assert.Equal(1, input.popPaddy());

            // Two buttons pressed in one poll make a single start request, and popping it clears
            // it.
            Device.SetButton(0, true);
            Device.SetButton(1, true);
            input.Poll();
            Assert.True(input.popStartReq());
            Assert.False(input.popStartReq());
        }
        finally
        {
            Device.SetPointOfView(-1);
            Device.SetButton(0, false);
            Device.SetButton(1, false);
        }
    }
}
