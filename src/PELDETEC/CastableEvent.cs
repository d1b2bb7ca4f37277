/*
 * Base asset for an event effect; the dictionary overload ignores its values unless overridden.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PELDETEC
{
    public abstract class CastableEvent : ScriptableObject
    {
        public abstract void Cast( ISelectable selectable );

        virtual public void Cast( Dictionary<string, object> values, ISelectable selectable ) { Cast( selectable ); }
    }
}
