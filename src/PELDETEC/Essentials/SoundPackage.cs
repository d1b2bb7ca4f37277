/*
 * Asset listing clips with a shared volume. GetRandom picks one uniformly, because Random.Range's
 * integer upper bound is exclusive.
 */
using UnityEngine;

namespace PELDETEC.Essentials
{
    [CreateAssetMenu(menuName = "Sound Package")]
    public class SoundPackage : ScriptableObject
    {
        public AudioClip[] sounds;
        [Range(0.0f, 1.0f)]
        public float m_Volume = 1.0f;



        public AudioClip GetRandom()
        {
            return sounds[Random.Range(0, sounds.Length)];
        }

    }

}
