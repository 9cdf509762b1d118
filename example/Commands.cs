/*
 * Turns one text command per call into engine input: touches, clicks, key holds, pause and resume,
 * plain frame steps, or a dump of on-screen text. Run trims the line, splits it on spaces and
 * switches on the first word. Every input command then advances EngineHost by whole fixed frames,
 * so the input is processed before the next command. The last touch position is kept between
 * calls, and PathOf supplies the slash-joined object paths that click matches against and screen
 * prints.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Runs the host's commands, one a line, at 60 frames per second.
    /// </summary>
    public class Commands
    {
        /// <summary>
        /// About 0.016667 s; wait turns seconds into frames with it, so "wait 0.5" gives 0.5 /
        /// 0.016667 = 30 frames.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        private readonly TextWriter _output;
        /// <summary>
        /// Starts at (0,0) and keeps the last given position, so "move" or "release" without
        /// coordinates act where the previous touch was.
        /// </summary>
        private Vector2 _touch;

        public Commands(TextWriter output)
        {
            _output = output;
        }

        public void Frames(int count)
        {
            // A count of zero or less steps no frame.
            for (int i = 0; i < count; i++)
            {
                EngineHost.Frame(FrameTime);
            }
        }

        private static float Number(string text)
        {
            // The invariant culture makes "0.5" parse with a dot whatever the machine's locale.
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        private void Touch(TouchPhase phase, string[] words)
        {
            // Both x and y must be given; "touch 10" with one number keeps the old position.
            if (words.Length > 2)
            {
                _touch = new Vector2(Number(words[1]), Number(words[2]));
            }
            EngineHost.SetTouch(_touch, phase);
            Frames(1);
        }

        /// <summary>
        /// Returns false on quit.
        /// </summary>
        public bool Run(string line)
        {
            // RemoveEmptyEntries drops the empty words that repeated spaces would make, and a
            // blank line returns true without stepping a frame.
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return true;
            }
            switch (words[0])
            {
                case "wait":
                    // The frame count is rounded, so "wait 0.01" (0.6 frames) steps 1 frame and
                    // "wait 0.005" (0.3 frames) steps none.
                    Frames(Mathf.RoundToInt(Number(words[1]) / FrameTime));
                    break;
                case "frames":
                    Frames(int.Parse(words[1]));
                    break;
                case "touch":
                    Touch(TouchPhase.Began, words);
                    break;
                case "move":
                    Touch(TouchPhase.Moved, words);
                    break;
                case "release":
                    Touch(TouchPhase.Ended, words);
                    break;
                case "tap":
                    // A tap is two frames: Began, then Ended at the same coordinates.
                    Touch(TouchPhase.Began, words);
                    Touch(TouchPhase.Ended, words);
                    break;
                case "click":
                    // The path is cut from the whole line after the six characters "click ", not
                    // from the split words, so it may contain spaces.
                    string path = line.Trim().Substring(6).Trim();
                    // PATH#N: the N-th (from 1) of the objects at that path, as list cells are.
                    int hash = path.LastIndexOf('#');
                    int nth;
                    // Without a '#' or with no number after it, the whole text is the path and the
                    // first match is taken: "List/Cell#3" means path "List/Cell", third match;
                    // "Menu#Top" stays path "Menu#Top", first match.
                    if (hash < 0 || !int.TryParse(path.Substring(hash + 1), out nth))
                    {
                        nth = 1;
                        hash = path.Length;
                    }
                    path = path.Substring(0, hash);
                    GameObject target = null;
                    foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
                    {
                        // The && means nth only counts down on a path match, so the loop stops at
                        // the nth matching transform in the order FindObjectsOfType returns them.
                        if (PathOf(t) == path && --nth == 0)
                        {
                            target = t.gameObject;
                            break;
                        }
                    }
                    if (target != null)
                    {
                        EngineHost.Click(target);
                    }
                    else
                    {
                        // With no matching object the path is handed to EngineHost as a GUI button
                        // name.
                        EngineHost.ClickGuiButton(path);
                    }
                    Frames(1);
                    break;
                case "key":
                    // Parsing ignores case, so "space" and "Space" name the same key.
                    KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
                    EngineHost.SetKey(key, true);
                    // The key stays down for at least one frame: "key Space 0.5" holds it 30
                    // frames, then releases it and steps one more frame.
                    Frames(Mathf.Max(1, Mathf.RoundToInt(Number(words[2]) / FrameTime)));
                    EngineHost.SetKey(key, false);
                    Frames(1);
                    break;
                case "pause":
                case "resume":
                    EngineHost.SetPaused(words[0] == "pause");
                    Frames(1);
                    break;
                case "screen":
                    // Only prints; no frame is stepped.
                    foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
                    {
                        if (text.isActiveAndEnabled && !string.IsNullOrEmpty(text.text))
                        {
                            _output.WriteLine(PathOf(text.transform) + ": " + text.text);
                        }
                    }
                    break;
                case "quit":
                    EngineHost.Quit();
                    // The only command that returns false, which ends the caller's read loop.
                    return false;
                default:
                    _output.WriteLine("unknown command: " + line);
                    break;
            }
            return true;
        }

        public static string PathOf(Transform transform)
        {
            // Recurses up to the root, so a button under Panel under Canvas gives
            // "Canvas/Panel/Button".
            return transform.parent == null ? transform.name : PathOf(transform.parent) + "/" + transform.name;
        }
    }
}
