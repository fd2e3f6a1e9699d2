/*
 * Each test plays a scripted sequence of presses, moves and controller calls through Play, then
 * inspects the lines left under the Main Camera, the Painter state or the game-over text. The
 * scripts combine shared fragments such as RedGround and BlueHanging, so the line names reflect
 * drawing order: the first line drawn is MyCurve 0.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules that the jobs rest on: what is grounded, what a cut does, who wins, and where a tool acts.
public class RuleTests : SceneTest
{
    [Fact]
    public void AtTheBeginningALineHangingFromAGroundedOneStays()
    {
        Play(RedGround + BlueHanging + Floating + "call Controller BeginClick\nwait 0.5");
        // Floating was drawn third, as MyCurve 2; it is the only line removed.
        Assert.Equal(new[] { "MyCurve 0", "MyCurve 1" }, Names());
    }

    [Fact]
    public void APurpleLineGroundsWhatTouchesIt()
    {
        // Purple (-4, 2) to (-3, 2), and a blue line from its end up to (-3, 3).
        Play("down 528 756\nmove 636 756\nup\ndown 636 756\nmove 636 864\nup\n" + Floating
            + "call Controller PurpleColorClick\ndown 580 756\nup\ncall Controller BlueColorClick\ndown 636 810\nup\n"
            + "call Controller BeginClick\nwait 0.5");
        // The purple line sits at y 2, well above the ground at y -4.5, yet it and the blue line
        // stay; only Floating goes.
        Assert.Equal(new[] { "MyCurve 0", "MyCurve 1" }, Names());
        Assert.Equal("PurpleLine", Lines.GetChild(0).tag);
    }

    [Fact]
    public void CuttingALineDropsWhatHungFromIt()
    {
        // Screen (852, 324) is the red line's middle, so the red line is cut and BlueHanging falls
        // with it; BlueGround, drawn third, remains.
        Play(RedGround + BlueHanging + BlueGround + "call Controller BeginClick\ndown 852 324\nup\nwait 0.5");
        Assert.Equal(new[] { "MyCurve 2" }, Names());
    }

    [Fact]
    public void PressingTheOtherPlayersLineChangesNothing()
    {
        Play(RedGround + BlueGround + "call Controller BeginClick\ndown 636 324\nup\nwait 0.5");
        Assert.Equal(new[] { "MyCurve 0", "MyCurve 1" }, Names());
        // Red moves first, so pressing blue's middle at (636, 324) leaves the turn unchanged.
        Assert.Equal("Ход красного", State);
    }

    [Fact]
    public void APressWhereTwoLinesCrossCutsOnlyOne()
    {
        // Green (-2.41, -4.5) to (0.37, 0) crosses the red line at screen (852, 300).
        Play(RedGround + "down 700 54\nmove 1000 540\nup\ncall Controller GreenColorClick\ndown 950 459\nup\n"
            + "call Controller BeginClick\ndown 852 300\nup\nwait 0.5");
        // Of the two crossing lines, one is left, and the turn passes to blue.
        Assert.Equal(1, Lines.childCount);
        Assert.Equal("Ход синего", State);
    }

    [Fact]
    public void BlueWinsWhenRedHasNoLine()
    {
        Play(BlueGround + "call Controller BeginClick\nwait 0.5");
        Text text = GameObject.Find("GameOverText").GetComponent<Text>();
        Assert.Equal(("Игрок 2 победил!", Color.blue), (text.text, text.color));
    }

    [Fact]
    public void APressOutsideTheFieldDrawsNothing()
    {
        // Screen x 200 and 1700 map to world x about -7.04 and 6.85.
        Play("down 200 500\nmove 300 400\nup\ndown 1700 500\nmove 1650 400\nup");
        Assert.Equal(0, Lines.childCount);
    }

    [Fact]
    public void RubberLeavesLinesPassedWithTheButtonUp()
    {
        // The moves pass Floating's middle (1338, 810) without a down, so it is not erased.
        Play(Floating + "call Controller RubberClick\nmove 1338 810\nmove 1300 780\nwait 0.1");
        Assert.Equal(1, Lines.childCount);
    }

    [Fact]
    public void ARestartDuringAGameLeavesLinesDrawnAfterIt()
    {
        Play(RedGround + "call Controller BeginClick\nwait 0.5\ncall Painter Restart\nwait 0.5\n" + Floating + "wait 1");
        // Only the line drawn after the restart remains, and its name starts again from 0.
        Assert.Equal(new[] { "MyCurve 0" }, Names());
    }
}
