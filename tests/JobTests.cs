/*
 * Plays scripted mouse commands through the example's scene and checks each game tool: line and
 * pencil drawing with snapping, rubber, colours, clear, rules, turns, winning, restarting and
 * quitting. Each test hands Play newline-separated commands and asserts on the lines, panel
 * positions, texts or printed output. Shared scripts such as RedGround are joined as plain
 * strings, so each must end with a newline.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a job of the game, each played through the example's scene.
public class JobTests : SceneTest
{
    [Fact]
    public void StraightLineGetsCollidersAndDotsAndSnapsBothEnds()
    {
        // The second line is pressed beside the first one's top; the third is released beside the second one's end;
        // the fourth is pressed 14 px beside the first, vertical, line's middle.
        Play("call Controller LineClick\ndown 852 54\nmove 852 540\nup\ndown 855 545\nmove 1068 648\nup\ndown 1284 756\nmove 1071 651\nup"
            + "\ndown 866 320\nmove 1100 400\nup");
        Assert.Equal(new[] { "MyCurve 0", "MyCurve 1", "MyCurve 2", "MyCurve 3" }, Names());
        GameObject first = Lines.GetChild(0).gameObject;
        Assert.Equal(new[] { World(852, 54), World(852, 540) }, new[] { Line(0).GetPosition(0), Line(0).GetPosition(1) });
        Assert.True(first.GetComponent<PolygonCollider2D>().isTrigger);
        Assert.Equal(2, first.components.OfType<CircleCollider2D>().Count(c => c.isTrigger));
        Assert.Equal(2, first.transform.childCount);
        // Pressed 3 px right and 5 px up from the first line's end, the second line still starts
        // exactly on it.
        Assert.Equal(World(852, 540), Line(1).GetPosition(0));
        // The third is drawn backwards and released 3 px from the second's end at (1068, 648), so
        // its last point lands there.
        Assert.Equal(World(1068, 648), Line(2).GetPosition(1));
        // Pressed near the first line's middle, the fourth starts on that line's end (852, 540)
        // instead of the press point.
        Assert.Equal(World(852, 540), Line(3).GetPosition(0));
    }

    [Fact]
    public void FreehandCurveFollowsTheMovesAndDropsPointsOnAStraightRun()
    {
        // The second curve is pressed 14 px beside the first one's vertical run.
        Play("call Controller PencilClick\ndown 400 300\nmove 500 300\nmove 600 300\nmove 700 300\nmove 700 400\nmove 700 500\nup"
            + "\ndown 714 400\nmove 800 450\nup");
        Assert.Equal(2, Lines.childCount);
        Assert.Equal(3, Line(0).positionCount);
        // The press and five moves give six points; the collinear ones on each straight run go,
        // leaving the corner and both ends.
        Assert.Equal(new[] { World(400, 300), World(700, 300), World(700, 500) }, Enumerable.Range(0, 3).Select(Line(0).GetPosition));
        Assert.Equal(World(700, 500), Line(1).GetPosition(0));
    }

    [Fact]
    public void RubberDestroysEveryLineDraggedOver()
    {
        Play("down 852 54\nmove 852 540\nup\n" + Floating + "call Controller RubberClick\ndown 852 324\nmove 1000 500\nmove 1338 810\nup");
        Assert.Equal(0, Lines.childCount);
    }

    [Fact]
    public void ColourToolsPaintTheLinesTouched()
    {
        Play("down 852 54\nmove 852 540\nup\n" + BlueHanging + "down 1176 54\nmove 1176 432\nup\n" + Floating
            + "call Controller RedColorClick\ndown 852 324\nup\ncall Controller GreenColorClick\ndown 1176 216\nup\n"
            + "call Controller PurpleColorClick\ndown 1338 810\nup");
        // Each tool paints the line under its press, so the untouched second line keeps its blue;
        // green and purple are 0-255 values over 255.
        Color[] expected = { Color.red, Color.blue, new Color(13 / 255f, 210 / 255f, 68 / 255f), new Color(150 / 255f, 0, 192 / 255f) };
        Assert.Equal(expected, Enumerable.Range(0, 4).Select(i => Line(i).startColor));
        Assert.Equal(expected, Enumerable.Range(0, 4).Select(i => Line(i).endColor));
    }

    [Fact]
    public void ClearEmptiesTheField()
    {
        Play(RedGround + Floating + "call Controller ClearClick");
        Assert.Equal(0, Lines.childCount);
    }

    [Fact]
    public void RulesStopDrawingUntilHidden()
    {
        string output = Play("call Controller RulesClick\n" + Floating + "show\ncall Painter HideRules\n" + Floating);
        // With the rules open the state is Ожидание (waiting) and the panel is centred; after
        // HideRules the state is Рисуем линию (drawing a line).
        Assert.Contains("state: Ожидание", output);
        Assert.Contains("RulesPanel (0.00, 0.00)", output);
        Assert.Equal("Рисуем линию", State);
        Assert.Equal(new Vector3(-9600, 0, 0), Panel("RulesPanel"));
        // Only one line exists, so the Floating drawn while the rules were open made none.
        Assert.Equal(new[] { "MyCurve 0" }, Names());
    }

    [Fact]
    public void BeginTagsLinesDropsFloatingOnesAndGivesRedTheTurn()
    {
        Play(RedGround + Floating + "call Controller BeginClick\nwait 0.5");
        Assert.Equal(new[] { "MyCurve 0" }, Names());
        Assert.Equal("RedLine", Lines.GetChild(0).tag);
        Assert.Equal(new Vector3(1920, 0, 0), Panel("InstrumentPanel"));
        Assert.Equal(new Vector3(-1920, 0, 0), Panel("SamplePanel"));
        Text turn = GameObject.Find("TurnText").GetComponent<Text>();
        Assert.Equal(("Ход красного", Color.red), (turn.text, turn.color));
    }

    [Fact]
    public void ATurnCutsOwnLineAndPassesTheTurn()
    {
        // Red's press drags on from its line onto blue's: a press cuts one line.
        string output = Play(RedGround + BlueGround + "call Controller BeginClick\ndown 852 324\nmove 636 324\nup\nwait 0.5\nshow\ndown 636 324\nup\nwait 0.5");
        // In the show after red's turn, blue's state comes right before the first line printed,
        // MyCurve 1, so red's own line was already gone.
        Assert.Contains("state: Ход синего\nMyCurve 1 | BlueLine", output);
        Assert.Contains("turn: Ход синего", output);
        Assert.Equal(0, Lines.childCount);
        Assert.Equal("Ход красного", State);
    }

    [Fact]
    public void RedWinsWhenBlueHasNoLineLeft()
    {
        Play(RedGround + "call Controller BeginClick\ndown 852 324\nup\nwait 0.5");
        Text text = GameObject.Find("GameOverText").GetComponent<Text>();
        // The game-over text names player 1 the winner, in red, and its panel comes to the centre.
        Assert.Equal(("Игрок 1 победил!", Color.red), (text.text, text.color));
        Assert.Equal(new Vector3(0, 0, 0), Panel("GameOverPanel"));
    }

    [Fact]
    public void FixLinesLogsPathsAndDeleteLinesDropsFloatingOnes()
    {
        string output = Play(RedGround + Floating + "call Painter FixLines\ncall Painter DeleteLines");
        Assert.Contains("paths[0] = 0\npaths[1] = 1\npaths[2] = 1000000000\npaths[3] = 1000000000", output);
        Assert.Equal(new[] { "MyCurve 0" }, Names());
    }

    [Fact]
    public void RestartEmptiesTheFieldAndBringsTheToolsBack()
    {
        Play(BlueGround + "call Controller BeginClick\nwait 0.5\ncall Controller RulesClick\ncall Painter Restart");
        Assert.Equal(0, Lines.childCount);
        Assert.Equal(new Vector3(1920, 0, 0), Panel("GameOverPanel"));
        Assert.Equal(new Vector3(-9600, 0, 0), Panel("RulesPanel"));
        // Restart sends the game-over and rules panels off-screen and brings the tool panels back
        // to 560 px each side of the centre.
        Assert.Equal(new Vector3(560, 0, 0), Panel("InstrumentPanel"));
        Assert.Equal(new Vector3(-560, 0, 0), Panel("SamplePanel"));
        Assert.Equal("Рисуем линию", State);
    }

    [Fact]
    public void ExitEndsTheRun()
    {
        string output = Play("call Painter Exit\n" + Floating + "show");
        Assert.Equal(0, Lines.childCount);
        // Two parts mean one state was printed: the run stopped before the second Floating and the
        // show, and only Run's final Show printed.
        Assert.Equal(2, output.Split("state:").Length);
    }
}
