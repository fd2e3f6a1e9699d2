using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays command scripts through the example, as the start command does. Screen (sx, sy) is world
// ((sx - 960) / 108, (sy - 540) / 108); the ground is screen y 54.
public abstract class SceneTest
{
    // Red after colouring: ground (-1, -4.5) to (-1, 0); pressed at its middle, screen (852, 324).
    protected const string RedGround = "down 852 54\nmove 852 540\nup\ncall Controller RedColorClick\ndown 852 324\nup\ncall Controller LineClick\n";
    // Blue: ground (-3, -4.5) to (-3, 0); middle (636, 324).
    protected const string BlueGround = "down 636 54\nmove 636 540\nup\ncall Controller BlueColorClick\ndown 636 324\nup\ncall Controller LineClick\n";
    // Blue, hanging from the red line's top: (-1, 0) to (1, 1); middle (960, 594).
    protected const string BlueHanging = "down 852 540\nmove 1068 648\nup\ncall Controller BlueColorClick\ndown 960 594\nup\ncall Controller LineClick\n";
    // White, joined to nothing: (3, 2) to (4, 3); middle (1338, 810).
    protected const string Floating = "down 1284 756\nmove 1392 864\nup\n";

    protected static string Play(string script)
    {
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Assert.Equal(0, Program.Run(new StringReader(script)));
        return output.ToString();
    }

    protected static Transform Lines => GameObject.Find("Main Camera").transform;

    protected static string State => Lines.GetComponent<Painter>().state;

    protected static LineRenderer Line(int index) => Lines.GetChild(index).GetComponent<LineRenderer>();

    protected static string[] Names()
    {
        string[] names = new string[Lines.childCount];
        for (int i = 0; i < names.Length; i++)
        {
            names[i] = Lines.GetChild(i).gameObject.name;
        }
        return names;
    }

    protected static Vector3 World(float sx, float sy) => new Vector3((sx - 960) / 108f, (sy - 540) / 108f, 0);

    protected static Vector3 Panel(string name) => GameObject.Find(name).transform.localPosition;
}
