// Stand-in for the Unity engine: Transform and RectTransform. Find(path) and GetChild(i) answer
// with fresh blank children where the missing scene or prefab would have held them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 eulerAngles;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (ReferenceEquals(newParent, _parent))
                return;
            List<GameObject> before = Engine.ActiveSubtree(gameObject);
            if (_parent != null)
                _parent.children.Remove(this);
            _parent = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
                if (newParent.gameObject.isAsset != gameObject.isAsset)
                    Engine.SetAsset(gameObject, newParent.gameObject.isAsset);
            }
            Engine.ActivationChanged(gameObject, before);
        }

        public Transform GetChild(int index)
        {
            while (children.Count <= index)
                NewChild("Child" + children.Count);
            return children[index];
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = current.children.Find(c => c.name == part && !c.destroyed);
                current = next != null ? next : current.NewChild(part);
            }
            return current;
        }

        private Transform NewChild(string childName)
        {
            GameObject child = new GameObject(childName, gameObject.isAsset);
            child.transform.SetParent(this);
            return child.transform;
        }

        public void SetSiblingIndex(int index)
        {
            if (_parent == null)
                return;
            _parent.children.Remove(this);
            _parent.children.Insert(Mathf.Clamp(index, 0, _parent.children.Count), this);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            eulerAngles += axis * angle;
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(children).GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = Vector2.zero;
        public Vector2 anchorMax = Vector2.one;
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Rect rect
        {
            get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); }
        }
    }
}
