/*
 * Types five strings into five text meshes with ValdeVan.Lerp.String, each starting from an empty
 * string and running for its own duration with a different pool of filler characters. A trigger
 * then flips TypeOut and calls Start again, so the whole set replays in the other direction and
 * schedules its next trigger.
 */
using UnityEngine;
using ValdeVan;

public class TypingDemoScript : MonoBehaviour
{
    public TextMesh Example1;
    public TextMesh Example2;
    public TextMesh Example3;
    public TextMesh Example4;
    public TextMesh Example5;

    /// <summary>
    /// The flag's value is copied into each String call when Start runs, so flipping it only
    /// affects the next round.
    /// </summary>
    private bool TypeOut = true;

    void Start()
    {
        ValdeVan.Lerp.String("", "Hello World. This is the most simple example.", 2.0f,
            (x) =>
            {
                Example1.text = x;
            },
            TypeOut
        );
        // Seven of the ten pool entries are '0'; the last argument is the only difference from the
        // next example.
        ValdeVan.Lerp.String("", "Hello World. This is a bit more complicated.  We are using a pool of characters to get the random 'Filler char'.  We do not enforce randomness", 6.0f,
            (x) =>
            {
                Example2.text = x;
            },
            TypeOut,
            new char[] { '0', '0', '0', '0', '0', '0', '0', '1', '2', '3' },
            false
        );

        ValdeVan.Lerp.String("", "Hello World. This is a bit more complicated.  We are using a pool of characters to get the random 'Filler char'.  We do enforce randomness.  It looks a lot better does it not?", 8.0f,
            (x) =>
            {
                Example3.text = x;
            },
            TypeOut,
            new char[] { '0', '0', '0', '0', '0', '0', '0', '1', '2', '3' },
            true
        );

        ValdeVan.Lerp.String("", "Hello World. This is a lot more complicated.  We are using a pool of all possible characters to get the random 'Filler char'.  We do enforce randomness.\nIt looks a lot better does it not?  At the end we run an action.", 25.0f,
            (x) =>
            {
                Example4.text = x;
            },
            TypeOut,
            new char[] { },
            true,
            LerpS.TypeOfSampling.FromAllChars,
            () =>
            {
                Debug.Log("FINISHED!!!");
            }
        );

        ValdeVan.Lerp.String("", "Just another example!! Hello World. Random word here. Hello!", 20.0f,
            (x) =>
            {
                Example5.text = x;
            },
            TypeOut,
            new char[] { 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z' },
            true
        );

        // 27.5 s is just past the longest run above (25 s), so every text has finished before the
        // round restarts.
        ValdeVan.Lerp.Trigger(27.5f,
            ValdeVan.Option.Actions(() =>
            {
                TypeOut = !TypeOut;
                // Calling Start again creates five new lerps and a new trigger, which is what
                // keeps the cycle going.
                Start();
            }, null)
        );
    }
}
