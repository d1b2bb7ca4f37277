using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Example;
using PELDETEC;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Loads a scene of the example as the program does, and plays it with the program's input
    /// commands. The game's static events and effect bits outlive a scene, so they are cleared first.
    /// </summary>
    public abstract class SceneTest
    {
        protected SceneTest(int scene)
        {
            foreach (FieldInfo field in typeof(GridEvents).GetFields(BindingFlags.Public | BindingFlags.Static)) field.SetValue(null, null);
            ((IList)typeof(Effects).GetField("m_Effects", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", Path.Combine(Path.GetTempPath(), "game-tests"));
            Scenes.Register(scene);
            SceneManager.LoadScene(scene);
        }

        /// <summary>Lines as the example reads them, e.g. "button Demolish", "point 0.5 1 0.5", "wait 60".</summary>
        protected static void Play(params string[] lines)
        {
            foreach (string line in lines)
            {
                string[] words = line.Split(' ', 2);
                Program.Run(words[0], words.Length > 1 ? words[1] : "");
            }
        }

        protected static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

        protected static object Field(object target, string name) { return FieldInfo(target, name).GetValue(target); }

        protected static void SetField(object target, string name, object value) { FieldInfo(target, name).SetValue(target, value); }

        static FieldInfo FieldInfo(object target, string name)
        {
            return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        }
    }
}
