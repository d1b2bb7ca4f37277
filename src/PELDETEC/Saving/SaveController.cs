/*
 * Writes and restores the state of every loaded object that implements ISavable, as a text file of
 * guid-plus-JSON lines. Save gathers the objects, asks each one for its JSON and writes the file.
 * Load matches lines to live objects by guid and hands each one its JSON in priority order. The
 * shared guid map is filled only during Load, so GUIDToSavable can resolve references while the
 * OnLoad calls run.
 */
namespace PELDETEC.Saving
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;
  
    public static class SaveController
    {
        /// <summary>
        /// Filled only for the duration of Load; GUIDToSavable looks up in it.
        /// </summary>
        private static Dictionary<Guid, object> m_CollectedObjects = new Dictionary<Guid, object>();

        public static void Save(string name)
        {
            string package = string.Empty;
            // FindObjectsOfType skips inactive objects by default, so their state is neither
            // written here nor matched on load.
            UnityEngine.Object[] everything = UnityEngine.Object.FindObjectsOfType<UnityEngine.Object>();

            for (int i = 0; i < everything.Length; i++)
            {
                ISavable savable = everything[i] as ISavable;
                if (savable != null)
                    package += savable.guid + " " + savable.OnSave() + "\n";
            }

            //Path
            string path = Application.persistentDataPath;
            // Saves go to a Saves folder under persistentDataPath; CreateDirectory makes it when
            // missing, and WriteAllText replaces an earlier save of the same name.
            path = Path.Combine(path, "Saves/" + name + ".txt");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, package);
        }

        public static void Load(string name)
        {
            m_CollectedObjects.Clear();
            foreach (UnityEngine.Object obj in UnityEngine.Object.FindObjectsOfType<UnityEngine.Object>())
            {
                ISavable savable = obj as ISavable;
                if (savable != null)
                    m_CollectedObjects[savable.guid] = savable;
            }

            // Each line is the guid, a space, then the JSON; lower prio loads first.
            string path = Path.Combine(Application.persistentDataPath, "Saves/" + name + ".txt");
            // Splitting with a count of 2 keeps any spaces inside the JSON; lines whose guid
            // matches no live object are dropped.
            var entries = File.ReadAllLines(path)
                .Select(line => line.Split(new[] { ' ' }, 2))
                .Where(parts => m_CollectedObjects.ContainsKey(Guid.Parse(parts[0])))
                .Select(parts => new { savable = (ISavable)m_CollectedObjects[Guid.Parse(parts[0])], json = parts[1] })
                .OrderBy(entry => entry.savable.prio);
            foreach (var entry in entries)
                entry.savable.OnLoad(entry.json);

            // Cleared again so GUIDToSavable returns null outside a load.
            m_CollectedObjects.Clear();
        }

        public static object GUIDToSavable(Guid guid)
        {
            if (m_CollectedObjects.ContainsKey(guid))
                return m_CollectedObjects[guid];
            return null;
        }
    }
}
