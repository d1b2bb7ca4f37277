/*
 * A Dictionary marked [Serializable], with no members of its own.
 */
using System;
using System.Collections.Generic;

namespace PELDETEC.Essentials
{
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue> { }
}
