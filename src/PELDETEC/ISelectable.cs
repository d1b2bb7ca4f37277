/*
 * Contract for objects that can be selected, deselected and focused, identified by a Guid.
 */
namespace PELDETEC
{
    using UnityEngine;
    using System;

    public interface ISelectable
    {
        Guid guid { get; }

        void Select();
        void Deselect();

        void Focus();
    }
}
