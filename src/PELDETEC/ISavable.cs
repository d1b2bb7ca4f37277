/*
 * Contract for objects that write their state to a string and restore it, identified by a Guid and
 * a priority.
 */
namespace PELDETEC
{
    using System;
    using UnityEngine;

    namespace Saving
    {
        public interface ISavable
        {
            Guid guid { get; }

            int prio { get; }

            string OnSave();

            void OnLoad(string info);
        }
    }
}
