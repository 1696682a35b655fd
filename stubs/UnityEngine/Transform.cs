// Stand-in for the Unity engine (UnityEngine), not the engine: the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using M = System.Numerics;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        private Vector3 localPos = Vector3.zero;
        private Quaternion localRot = Quaternion.identity;
        private Vector3 localScl = Vector3.one;
        [NonSerialized] private Transform parentTransform;
        [NonSerialized] private List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        /// <summary>
        /// localRotation can only be set in this stub, while Unity's can also be read.
        /// </summary>
        public Quaternion localRotation { set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        internal M.Matrix4x4 LocalToWorld()
        {
            M.Matrix4x4 local = M.Matrix4x4.CreateScale(localScl.x, localScl.y, localScl.z)
                * M.Matrix4x4.CreateFromQuaternion(localRot.ToNumerics())
                * M.Matrix4x4.CreateTranslation(localPos.x, localPos.y, localPos.z);
            return parentTransform == null ? local : local * parentTransform.LocalToWorld();
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return Vector3.FromNumerics(M.Vector3.Transform(point.ToNumerics(), LocalToWorld()));
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set
            {
                if (parentTransform == null) { localPos = value; return; }
                M.Matrix4x4.Invert(parentTransform.LocalToWorld(), out M.Matrix4x4 inverse);
                localPos = Vector3.FromNumerics(M.Vector3.Transform(value.ToNumerics(), inverse));
            }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        /// <summary>The scales down the chain multiplied, rotation left out.</summary>
        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
        }

        /// <summary>Setting the parent keeps the world position, rotation and scale.</summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 pos = position, scale = lossyScale;
                Quaternion rot = rotation;
                SetParentRaw(value);
                position = pos;
                rotation = rot;
                localScl = value == null ? scale : Vector3.Scale(scale, Vector3.Inverse(value.lossyScale));
            }
        }

        internal void SetParentRaw(Transform value)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = value;
            if (value != null) value.children.Add(this);
        }

        internal void CopyLocal(Transform from)
        {
            localPos = from.localPos;
            localRot = from.localRot;
            localScl = from.localScl;
        }

        internal void TakeOver(Transform old)
        {
            CopyLocal(old);
            parentTransform = old.parentTransform;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(old)] = this;
            children = old.children;
            foreach (Transform child in children) child.parentTransform = this;
        }

        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRot = localRot * Quaternion.Euler(eulers);
            else rotation = Quaternion.Euler(eulers) * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }
    }

    /// <summary>
    /// RectTransform adds nothing to Transform here, while Unity's carries anchors, a pivot and a
    /// size.
    /// </summary>
    public class RectTransform : Transform { }
}
