// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public virtual Vector3 localPosition { get => localPos; set => localPos = value; }
        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform root => parentTransform == null ? this : parentTransform.root;
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        public void SetAsLastSibling() { if (parentTransform != null) { parentTransform.children.Remove(this); parentTransform.children.Add(this); } }
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            bool was = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
                position = pos;
            }
            Engine.ActivationChanged(gameObject, was);
        }
        static float Div(float a, float b) => b == 0 ? a : a / b;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }
        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 forward => rotation * Vector3.forward;

        /// <summary>
        /// The point is scaled by lossyScale component-wise, then rotated and offset. For a rotated
        /// child under a non-uniformly scaled parent, this loses the skew that Unity's full
        /// localToWorld matrix keeps.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
        }
        public void SetPositionAndRotation(Vector3 p, Quaternion r) { rotation = r; position = p; }
        public void SetLocalPositionAndRotation(Vector3 p, Quaternion r) { localRotation = r; localPosition = p; }
        public void Translate(Vector3 t) => position += rotation * t;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Rotate(Vector3 euler) => localRotation = localRotation * Quaternion.Euler(euler);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);

        internal void BecomeRect()
        {
            var rt = new RectTransform { gameObject = gameObject, parentTransform = parentTransform, children = children, localPos = localPos, localRotation = localRotation, localScale = localScale };
            gameObject.components[0] = rt;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(this)] = rt;
            foreach (var c in children) c.parentTransform = rt;
            destroyed = true;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100, 100);
        internal float posZ;

        Canvas RootCanvas => parentTransform is RectTransform ? null : gameObject.GetComponent<Canvas>();
        Rect ParentRect => parentTransform is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);
        Vector2 AnchorReference
        {
            get
            {
                Rect pr = ParentRect;
                Vector2 a = anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot);
                return pr.min + Vector2.Scale(pr.size, a);
            }
        }

        public override Vector3 localPosition
        {
            get
            {
                if (RootCanvas != null) return new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
                Vector2 p = AnchorReference + anchoredPosition;
                return new Vector3(p.x, p.y, posZ);
            }
            set
            {
                if (RootCanvas != null) return;
                anchoredPosition = (Vector2)value - AnchorReference;
                posZ = value.z;
            }
        }

        public Vector2 size
        {
            get
            {
                var canvas = RootCanvas;
                if (canvas != null) return new Vector2(Screen.width, Screen.height) / canvas.scaleFactor;
                return Vector2.Scale(ParentRect.size, anchorMax - anchorMin) + sizeDelta;
            }
        }
        public Rect rect { get { Vector2 s = size; return new Rect(-s.x * pivot.x, -s.y * pivot.y, s.x, s.y); } }

        public void SetSizeWithCurrentAnchors(Axis axis, float value)
        {
            Vector2 parentSize = ParentRect.size;
            int i = (int)axis;
            sizeDelta[i] = value - parentSize[i] * (anchorMax[i] - anchorMin[i]);
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }

        internal Rect ScreenRect
        {
            get
            {
                var c = new Vector3[4];
                GetWorldCorners(c);
                float xMin = c.Min(v => v.x), yMin = c.Min(v => v.y);
                return Rect.MinMaxRect(xMin, yMin, c.Max(v => v.x), c.Max(v => v.y));
            }
        }
    }
}
