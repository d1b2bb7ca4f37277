/*
 * Fixes the generic UnityFunction to int behind a serializable concrete class.
 */
using System;
using UnityEngine;

namespace Legacy
{
    [Serializable]
    public class IntFunction : UnityFunction<int>{}
}
