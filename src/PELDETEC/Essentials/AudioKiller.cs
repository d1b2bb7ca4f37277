/*
 * Empty component that hosts Audio's cleanup coroutines on clip objects.
 */
using UnityEngine;

namespace PELDETEC.Essentials
{
    public class AudioKiller : MonoBehaviour
    {

    }

}
