/*
 * Plays a clip from a new temporary GameObject that carries an AudioSource and an AudioKiller. The
 * AudioKiller runs the coroutine that destroys the object after the clip's length. PlayAtPosition
 * plays a spatial source. PlayAtPosition2D plays a non-spatial source whose volume fades linearly
 * with distance to the main camera, recalculated every frame. If the source is destroyed early,
 * the wait ends and the container object is still destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PELDETEC.Essentials
{

    public class Audio : Object
    {

        public static AudioSource PlayAtPosition(AudioClip clip, Vector3 point, float spatialBlend = 1.0f, float minDistance = 1.0f)
        {
            GameObject go = new GameObject("Audio Clip");
            go.transform.position = point;
            var source = go.AddComponent<AudioSource>();
            source.playOnAwake = false;        
            source.spatialBlend = spatialBlend;
            source.minDistance = minDistance;
            source.clip = clip;
            AudioKiller killer = go.AddComponent<AudioKiller>();
            source.Play();
            // The coroutine runs on the clip's own object, so destroying that object also ends the
            // coroutine.
            killer.StartCoroutine(DestroyDelayed(source, clip.length));
            return source;
        }

        static IEnumerator DestroyDelayed(AudioSource obj, float time)
        {
            GameObject containerGO = obj.gameObject;
            // One extra frame's delta lets the timer outlast the clip by about a frame.
            float remainingTime = time + Time.deltaTime;

            while(remainingTime > 0.0f)
            {
                if(obj == null)
                {
                    break;
                }

                remainingTime -= Time.deltaTime;

                yield return null;
            }

            if(containerGO != null)
            {
                Destroy(containerGO);
            }
        }

        public static AudioSource PlayAtPosition2D(AudioClip clip, Vector3 point, float volume, float distance)
        {
            GameObject go = new GameObject("Audio Clip");
            go.transform.position = point;
            var source = go.AddComponent<AudioSource>();
            source.playOnAwake = false;        
            source.spatialBlend = 0.0f;
            source.clip = clip;
            source.bypassReverbZones = true;

            source.rolloffMode = AudioRolloffMode.Custom;
            // A flat curve at 1 across all distances turns off Unity's own rolloff, so the volume
            // set here is the only attenuation.
            source.SetCustomCurve(AudioSourceCurveType.CustomRolloff, new AnimationCurve(new Keyframe(0.0f, 1.0f), new Keyframe(float.MaxValue, 1.0f)));

            var lerpVal = 0.0f;
            if(distance != 0.0f)
            {
                // E.g. volume 0.8, distance 20 and the point 5 units from the camera give lerpVal
                // 0.25 and volume 0.6. Lerp clamps, so at 20 units or more the volume is 0. A
                // distance of 0 keeps full volume.
                lerpVal = Vector3.Distance(go.transform.position, Camera.main.transform.position) / distance;
            }
            source.volume = Mathf.Lerp(volume, 0.0f, lerpVal);

            AudioKiller killer = go.AddComponent<AudioKiller>();
            source.Play();
            killer.StartCoroutine(DestroyDelayed2D(source, clip.length, volume, distance));
            return source;
        }

        static IEnumerator DestroyDelayed2D(AudioSource obj, float time, float volume, float distance)
        {
            GameObject containerGO = obj.gameObject;
            float remainingTime = time + Time.deltaTime;

            while(remainingTime > 0.0f)
            {
                if(obj == null)
                {
                    break;
                }

                // Resumes the source every frame if anything has paused it.
                obj.UnPause();

                var lerpVal = 0.0f;
                if(distance != 0.0f)
                {
                    lerpVal = Vector3.Distance(obj.transform.position, Camera.main.transform.position) / distance;
                }
                obj.volume = Mathf.Lerp(volume, 0.0f, lerpVal);
                remainingTime -= Time.deltaTime;

                yield return null;
            }

            if(containerGO != null)
            {
                Destroy(containerGO);
            }
        }

    }

}
