// Stand-in for the Unity engine's Transform and RectTransform (not the real engine): a parent/child
// hierarchy with local and world position, rotation and scale.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the engine's transform hierarchy: world position, rotation and scale are worked out
    /// on each read by walking up the parents. SetParent keeps the world values, while Adopt keeps
    /// the local ones.
    /// </summary>
    public class Transform : Component
    {
        [NonSerialized] internal Vector3 local_position;
        [NonSerialized] internal Quaternion local_rotation = Quaternion.identity;
        [NonSerialized] internal Vector3 local_scale = Vector3.one;
        [NonSerialized] Transform parent_transform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return local_position; } set { local_position = value; } }
        public Quaternion localRotation { get { return local_rotation; } set { local_rotation = value; } }
        public Vector3 localScale { get { return local_scale; } set { local_scale = value; } }

        internal Vector3 lossyScale
        {
            get { return parent_transform is null ? local_scale : Vector3.Scale(parent_transform.lossyScale, local_scale); }
        }

        public Vector3 position
        {
            get { return parent_transform is null ? local_position : parent_transform.TransformPoint(local_position); }
            set { local_position = parent_transform is null ? value : parent_transform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parent_transform is null ? local_rotation : parent_transform.rotation * local_rotation; }
            set { local_rotation = parent_transform is null ? value : Quaternion.Inverse(parent_transform.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        internal Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
        }
        internal Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        public void Translate(float x, float y, float z) { position += TransformDirection(new Vector3(x, y, z)); }
        public void Translate(float x, float y, float z, Transform relativeTo)
        {
            Vector3 d = new Vector3(x, y, z);
            position += relativeTo is null ? d : relativeTo.TransformDirection(d);
        }

        public void Rotate(float x, float y, float z) { local_rotation = local_rotation * Quaternion.Euler(x, y, z); }

        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 point)
        {
            Vector3 d = point - position;
            if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d);
        }

        public Transform parent { get { return parent_transform; } set { SetParent(value); } }

        /// <summary>Keeps the world position, rotation and scale, as the engine does.</summary>
        public void SetParent(Transform p)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            Detach();
            if (!(p is null))
            {
                parent_transform = p;
                p.children.Add(this);
            }
            position = pos;
            rotation = rot;
            Vector3 ps = p is null ? Vector3.one : p.lossyScale;
            local_scale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            gameObject.ActivationChanged(was);
        }

        internal void Detach()
        {
            if (parent_transform is null) return;
            parent_transform.children.Remove(this);
            parent_transform = null;
        }

        /// <summary>Puts a child under this one without moving its local values (building and copying).</summary>
        internal void Adopt(Transform child)
        {
            child.parent_transform = this;
            children.Add(child);
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// For a root object this stub gives 0, and SetSiblingIndex does nothing, while Unity
        /// orders root objects within the scene.
        /// </summary>
        public int GetSiblingIndex() { return parent_transform is null ? 0 : parent_transform.children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            if (parent_transform is null) return;
            var list = parent_transform.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void DetachChildren()
        {
            foreach (Transform child in children.ToArray()) child.SetParent(null);
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// These are plain fields here, so setting them moves nothing, unlike Unity, where
        /// anchoredPosition moves the transform.
        /// </summary>
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }
}
