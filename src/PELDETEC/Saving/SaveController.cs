namespace PELDETEC.Saving
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using UnityEngine;
    using UnityEngine.UI;
  
    /// <summary>
    /// Collects savable objects by their guid.
    /// </summary>
    public static class SaveController
    {
        private static Dictionary<Guid, object> m_CollectedObjects = new Dictionary<Guid, object>();

        public static void Save(string name)
        {
            string package = string.Empty;
            // Scans every loaded Unity object and keeps one JSON line per ISavable.
            UnityEngine.Object[] everything = UnityEngine.Object.FindObjectsOfType<UnityEngine.Object>();

            for (int i = 0; i < everything.Length; i++)
            {
                ISavable savable = everything[i] as ISavable;
                if (savable != null)
                    package += savable.OnSave() + "\n";
            }

            //Path
            string path = Application.persistentDataPath;
            path = Path.Combine(path, "Saves/" + name + ".txt");
        }

        public static void Load(string name)
        {
            m_CollectedObjects.Clear();

            m_CollectedObjects.Clear();
        }

        /// <summary>
        /// Returns null for an unknown guid instead of throwing.
        /// </summary>
        public static object GUIDToSavable(Guid guid)
        {
            if (m_CollectedObjects.ContainsKey(guid))
                return m_CollectedObjects[guid];
            return null;
        }
    }
}
