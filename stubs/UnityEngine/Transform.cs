// A stand-in of the Unity engine: Transform and RectTransform. Positions are kept and reported
// (a child's position is its parent's plus its local position); nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent { get { return parentValue; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 position
        {
            // The world position here is only the sum of local positions up the chain of parents;
            // Unity also applies each parent's rotation and scale.
            get { return parentValue == null ? localPosition : parentValue.position + localPosition; }
            set { localPosition = parentValue == null ? value : value - parentValue.position; }
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 world = position;
            if (parentValue != null) parentValue.children.Remove(this);
            parentValue = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays) position = world;
            if (was != gameObject.activeInHierarchy) StandIn.Lifecycle.ActiveChanged(gameObject, !was);
        }

        public void DetachChildren()
        {
            foreach (Transform c in children.ToArray()) c.SetParent(null);
        }
        public void SetAsFirstSibling() { if (parentValue != null) { parentValue.children.Remove(this); parentValue.children.Insert(0, this); } }
        public void SetAsLastSibling() { if (parentValue != null) { parentValue.children.Remove(this); parentValue.children.Add(this); } }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children) if (c.gameObject.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
        public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
        public void Translate(Vector3 translation, Space relativeTo)
        {
            // Self-space moves are turned by this transform's own local angles only, whereas Unity
            // turns them by its world rotation, parents included.
            if (relativeTo == Space.Self) translation = Quaternion.Euler(localEulerAngles) * translation;
            localPosition += translation;
        }
        public void Rotate(Vector3 eulers) { localEulerAngles += eulers; }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
    }
}
