/*
 * Puts an object's children under a new pivot object and later hands them back. The Generate
 * methods place the anchor at the top centre (swing) or bottom centre (fall) of the combined
 * renderer bounds, make it a child of root and move root's former children under it, so turning
 * the anchor turns them all about that point. The swing version also adds a SwingAnchor with the
 * given slow-down. The Degenerate methods expect an anchor made this way: they reset its rotation,
 * return its children to its parent and destroy it.
 */
using UnityEngine;
using static UnityEngine.Object;

namespace PELDETEC.Essentials
{
    public static class GameObjectTool
    {
        public static GameObject GenerateSwingAnchor(GameObject root, float slowDown)
        {
            GameObject anchor = new GameObject("SwingAnchor");
            anchor.transform.rotation = Quaternion.identity;
            anchor.transform.localScale = Vector3.one;
            Bounds bounds = GetMaxBounds(root);
            anchor.transform.position = bounds.center + new Vector3(0, bounds.extents.y, 0);

            // Children are gathered before the anchor joins root, so the anchor is not in the list
            // and never becomes its own child.
            Transform[] childrens = new Transform[root.transform.childCount];
            for (int i = 0; i < childrens.Length; i++)
            {
                childrens[i] = root.transform.GetChild(i);
            }
            anchor.transform.SetParent(root.transform);

            // With its local rotation zeroed the anchor lines up with root, so the moved children
            // keep the same local pose they had under root.
            anchor.transform.localRotation = Quaternion.identity;

            for (int i = 0; i < childrens.Length; i++)
            {
                childrens[i].SetParent(anchor.transform);
            }

            // add anchor thing
            SwingAnchor swingAnchor = anchor.AddComponent<SwingAnchor>();
            swingAnchor.m_SwingDeacceleration = slowDown;

            return anchor;
        }

        public static void DegenerateSwingAnchor(GameObject anchor)
        {
            // The rotation is undone first, so the children go back with the pose they had before
            // any swing rather than a tilted one.
            anchor.transform.localRotation = Quaternion.identity;

            Transform[] childrens = new Transform[anchor.transform.childCount];
            for (int i = 0; i < childrens.Length; i++)
            {
                childrens[i] = anchor.transform.GetChild(i);
            }

            for (int i = 0; i < childrens.Length; i++)
            {
                childrens[i].SetParent(anchor.transform.parent);
            }

            Destroy(anchor);
        }

        /// <summary>
        /// From: https://answers.unity.com/questions/709560/encapsulate-global-bounds-of-a-parent-with-children.html
        /// </summary>
        /// <param name="g"></param>
        /// <returns></returns>
        public static Bounds GetMaxBounds(this GameObject g)
        {
            // The box starts as a zero-size point at the object's own position, so that point is
            // always inside; with no renderers the result is just that point.
            Bounds b = new Bounds(g.transform.position, Vector3.zero);
            foreach (Renderer r in g.GetComponentsInChildren<Renderer>())
            {
                b.Encapsulate(r.bounds);
            }
            return b;
        }

        public static GameObject GenerateFallAnchor(GameObject root)
        {
            GameObject anchor = new GameObject("FallAnchor");
            anchor.transform.rotation = Quaternion.identity;
            anchor.transform.localScale = Vector3.one;
            Bounds bounds = GetMaxBounds(root);
            anchor.transform.position = bounds.center + new Vector3(0, -bounds.extents.y, 0);

            Transform[] childrens = new Transform[root.transform.childCount];
            for (int i = 0; i < childrens.Length; i++)
            {
                childrens[i] = root.transform.GetChild(i);
            }
            // After parenting, the anchor's local height is set to 0, so it sits level with root
            // and only its x and z come from the bounds.
            anchor.transform.SetParent(root.transform);

            // dumb fix
            anchor.transform.localPosition = new Vector3(anchor.transform.localPosition.x, 0, anchor.transform.localPosition.z);
            anchor.transform.localRotation = Quaternion.identity;

            for (int i = 0; i < childrens.Length; i++)
            {
                childrens[i].SetParent(anchor.transform);
            }

            return anchor;
        }

        public static void DegenerateFallAnchor(GameObject anchor)
        {
            anchor.transform.localRotation = Quaternion.identity;

            Transform[] childrens = new Transform[anchor.transform.childCount];
            for (int i = 0; i < childrens.Length; i++)
            {
                childrens[i] = anchor.transform.GetChild(i);
            }

            for (int i = 0; i < childrens.Length; i++)
            {
                childrens[i].SetParent(anchor.transform.parent);
            }

            Destroy(anchor);
        }
    }
}
