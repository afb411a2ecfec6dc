// Stand-in for the Unity engine's Transform (UnityEngine): parent/child hierarchy with local position, quaternion
// rotation and scale, world-space conversions, child lookup by name or slash path, and enumeration of children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();
        internal Vector3 mLocalPosition = Vector3.zero;
        internal Quaternion mLocalRotation = Quaternion.identity;
        internal Vector3 mLocalScale = Vector3.one;

        internal Transform() { }

        public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
        public Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = value; } }
        public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }

        public Vector3 position
        {
            get { return mParent != null ? mParent.TransformPoint(mLocalPosition) : mLocalPosition; }
            set { mLocalPosition = mParent != null ? mParent.InverseTransformPoint(value) : value; }
        }

        public Quaternion rotation
        {
            get { return mParent != null ? mParent.rotation * mLocalRotation : mLocalRotation; }
            set { mLocalRotation = mParent != null ? Quaternion.Inverse(mParent.rotation) * value : value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return mLocalRotation.eulerAngles; } set { mLocalRotation = Quaternion.Euler(value); } }

        /// <summary>
        /// Scales are multiplied per axis here with parent rotation ignored, unlike Unity, which
        /// takes rotated parents into account.
        /// </summary>
        public Vector3 lossyScale
        {
            get { return mParent != null ? Vector3.Scale(mParent.lossyScale, mLocalScale) : mLocalScale; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = mLocalPosition + mLocalRotation * Vector3.Scale(mLocalScale, point);
            return mParent != null ? mParent.TransformPoint(p) : p;
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = mParent != null ? mParent.InverseTransformPoint(point) : point;
            p = Quaternion.Inverse(mLocalRotation) * (p - mLocalPosition);
            return new Vector3(Divide(p.x, mLocalScale.x), Divide(p.y, mLocalScale.y), Divide(p.z, mLocalScale.z));
        }

        static float Divide(float a, float b) { return b == 0f ? 0f : a / b; }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
        public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
        }

        public void Rotate(Vector3 eulerAngles, Space relativeTo = Space.Self) { Turn(Quaternion.Euler(eulerAngles), relativeTo); }
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) { Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) { Turn(Quaternion.AngleAxis(angle, axis), relativeTo); }

        void Turn(Quaternion q, Space relativeTo)
        {
            if (relativeTo == Space.Self)
                mLocalRotation = mLocalRotation * q;
            else
                rotation = q * rotation;
        }

        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 1e-12f)
                rotation = Quaternion.LookRotation(direction, worldUp);
        }

        // --- hierarchy ---

        public Transform parent { get { return mParent; } set { SetParent(value, true); } }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (!ReferenceEquals(t.mParent, null))
                    t = t.mParent;
                return t;
            }
        }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (!Alive(newParent))
                newParent = null;
            if (ReferenceEquals(newParent, mParent))
                return;
            for (Transform t = newParent; t != null; t = t.mParent)
                if (ReferenceEquals(t, this))
                    return;   // would make a loop
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            mParent?.mChildren.Remove(this);
            mParent = newParent;
            newParent?.mChildren.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                if (newParent != null)
                {
                    Vector3 s = newParent.lossyScale;
                    mLocalScale = new Vector3(Divide(worldScale.x, s.x), Divide(worldScale.y, s.y), Divide(worldScale.z, s.z));
                }
                else
                    mLocalScale = worldScale;
            }
            if (mGameObject != null)
                Engine.Sync(mGameObject);
        }

        public int childCount { get { return mChildren.Count; } }
        public Transform GetChild(int index) { return mChildren[index]; }
        /// <summary>
        /// A root always gives 0 here, unlike Unity, which gives the root's index among the scene's
        /// root objects.
        /// </summary>
        public int GetSiblingIndex() { return mParent != null ? mParent.mChildren.IndexOf(this) : 0; }

        /// <summary>
        /// A root is left unchanged here, unlike Unity, which reorders it among the scene's root
        /// objects.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            if (mParent == null)
                return;
            mParent.mChildren.Remove(this);
            mParent.mChildren.Insert(Mathf.Clamp(index, 0, mParent.mChildren.Count), this);
        }

        public bool IsChildOf(Transform other)
        {
            for (Transform t = this; t != null; t = t.mParent)
                if (ReferenceEquals(t, other))
                    return true;
            return false;
        }

        // A direct child by name, or a slash path of names ("Panel/Button"); inactive children are found too.
        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0)
                    continue;
                Transform next = null;
                foreach (Transform child in current.mChildren)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                    return null;
                current = next;
            }
            return current;
        }

        public Transform FindChild(string name) { return Find(name); }

        public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }
    }
}
