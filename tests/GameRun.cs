using System;
using System.IO;
using System.Reflection;
using Example;
using JalneRen;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the game afresh as the host does: a new process is emulated by resetting the engine
    /// and the game's singletons; the save folder is the test's own.
    /// </summary>
    public static class GameRun
    {
        public static readonly string SaveDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
        public static StringWriter Log = new StringWriter();

        static GameRun()
        {
            Environment.SetEnvironmentVariable("GAME_SAVE_DIR", SaveDir);
            Console.SetOut(Log);
        }

        public static void Reset(bool keepSave = false)
        {
            EngineHost.Reset();
            foreach (Type type in typeof(BallBlastGame).Assembly.GetTypes())
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (field.FieldType == type && !field.IsLiteral && !field.IsInitOnly && !type.ContainsGenericParameters)
                    {
                        field.SetValue(null, null);
                    }
                }
            }
            // The theme and cannon lists are static and filled once a process.
            foreach (Type type in new[] { typeof(ThemeData), typeof(CannonData), typeof(ThemeManager) })
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                {
                    (field.GetValue(null) as System.Collections.IList)?.Clear();
                    (field.GetValue(null) as System.Collections.IDictionary)?.Clear();
                }
            }
            // Core's statics that a level leaves set start afresh in a new process.
            Core.secondChanceUsed = false;
            Core.frozen = false;
            Core.split = false;
            // The one singleton made by its static initializer rather than on first use.
            typeof(Stats).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, Activator.CreateInstance(typeof(Stats), true));
            if (!keepSave && Directory.Exists(SaveDir))
            {
                Directory.Delete(SaveDir, true);
            }
            Log.GetStringBuilder().Clear();
        }

        /// <summary>
        /// Starts the splash scene and runs until the idle menu.
        /// </summary>
        public static Commands Start(bool keepSave = false, bool showOldObjects = false)
        {
            Reset(keepSave);
            Scenes.Start(750, 1334, showOldObjects);
            Commands commands = new Commands(Log);
            commands.Run("wait 5");
            return commands;
        }

        public static string Screen(Commands commands)
        {
            int from = Log.GetStringBuilder().Length;
            commands.Run("screen");
            return Log.ToString().Substring(from);
        }
    }
}
