// Stand-in for the Unity engine: the transform hierarchy and the UI canvas geometry
// (720 x 1280 screen, canvas scale 1, world units = screen pixels, point anchors, pivots centred).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [SerializeField] internal Vector3 m_LocalPosition;
        [SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;
        Transform m_Parent;
        readonly List<Transform> m_Children = new List<Transform>();

        public Transform parent { get { return m_Parent; } set { SetParent(value); } }

        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index) { return m_Children[index]; }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = p;
            if (p != null) p.m_Children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                m_LocalScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            if (wasActive != gameObject.activeInHierarchy) Engine.OnActiveChanged(gameObject, !wasActive);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.m_Children)
                    if (c.name == part && c.IsAlive) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t.m_Parent) if (t == p) return true;
            return false;
        }

        public int GetSiblingIndex() { return m_Parent == null ? 0 : m_Parent.m_Children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null) return;
            m_Parent.m_Children.Remove(this);
            m_Parent.m_Children.Insert(Mathf.Clamp(index, 0, m_Parent.m_Children.Count), this);
        }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }

        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }

        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = Quaternion.Inverse(rotation) * (p - position);
            var s = lossyScale;
            return new Vector3(v.x / s.x, v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }
    }

    public class RectTransform : Transform
    {
        [SerializeField] internal Vector2 m_SizeDelta = new Vector2(100, 100);
        [SerializeField] Vector2 m_Anchor = new Vector2(0.5f, 0.5f);

        // Unity's anchorMin = anchorMax: a point of the parent's rect, (0.5, 0.5) its centre, that
        // anchoredPosition is measured from; setting it keeps anchoredPosition.
        public Vector2 anchor
        {
            get { return m_Anchor; }
            set { var p = anchoredPosition; m_Anchor = value; anchoredPosition = p; }
        }

        Vector2 AnchorPoint
        {
            get { return parent is RectTransform p ? new Vector2((m_Anchor.x - 0.5f) * p.m_SizeDelta.x, (m_Anchor.y - 0.5f) * p.m_SizeDelta.y) : Vector2.zero; }
        }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y) - AnchorPoint; }
            set { var a = AnchorPoint; m_LocalPosition = new Vector3(value.x + a.x, value.y + a.y, m_LocalPosition.z); }
        }

        public Vector2 sizeDelta { get { return m_SizeDelta; } set { Resize(value); } }

        // A new size moves the children with their anchors.
        void Resize(Vector2 size)
        {
            var before = new List<Vector2>();
            for (int i = 0; i < childCount; i++) before.Add(GetChild(i) is RectTransform c ? c.anchoredPosition : Vector2.zero);
            m_SizeDelta = size;
            for (int i = 0; i < childCount; i++) if (GetChild(i) is RectTransform c) c.anchoredPosition = before[i];
        }

        public Rect rect { get { return new Rect(-m_SizeDelta.x / 2, -m_SizeDelta.y / 2, m_SizeDelta.x, m_SizeDelta.y); } }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - m_SizeDelta / 2; }
            set { SetCorners(value, offsetMax); }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + m_SizeDelta / 2; }
            set { SetCorners(offsetMin, value); }
        }

        void SetCorners(Vector2 min, Vector2 max)
        {
            Resize(max - min);
            anchoredPosition = (min + max) / 2;
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0));
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The camera argument is ignored and the screen point is used directly as a world point,
        /// since world units equal screen pixels here, and the call always returns true; Unity
        /// projects through the camera for camera or world-space canvases and returns false when
        /// the point misses the rectangle's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, 0));
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam = null)
        {
            Vector2 p;
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out p);
            return rect.rect.Contains(p);
        }
    }

    public class Camera : Behaviour
    {
        static Camera s_Main;

        public static Camera main
        {
            get
            {
                // Unity gives the first enabled camera tagged MainCamera, or null if there is
                // none; this stub makes a camera object on first use and keeps returning it.
                if (s_Main == null) s_Main = new GameObject("Main Camera").AddComponent<Camera>();
                return s_Main;
            }
        }

        /// <summary>
        /// Returns the point unchanged, unlike Unity, which projects it through the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;

        // A root overlay canvas covers the screen.
        internal void Fit()
        {
            // renderMode is not checked, so any root canvas is sized to the screen, while in Unity
            // a world-space canvas keeps its own size.
            if (transform.parent != null || !(transform is RectTransform rt)) return;
            rt.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            rt.sizeDelta = new Vector2(Screen.width, Screen.height);
        }
    }
}
