// Stand-in for UnityEngine.Transform and RectTransform: the hierarchy (parent, ordered children,
// Find by path) and plain local values; world position and scale compose along the parent chain
// (translate and scale only). On placeholder objects GetChild and Find add the missing children.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform m_Parent;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 lp, ls = new Vector3(1f, 1f, 1f);
		internal Quaternion lr;

		internal List<Transform> Siblings { get { return m_Parent != null ? m_Parent.children : Runtime.SiblingsOfRoot(go); } }

		internal virtual void CopyFrom(Transform o) { lp = o.lp; ls = o.ls; lr = o.lr; }

		public Transform parent { get { return m_Parent; } set { SetParent(value); } }
		public int childCount { get { return children.Count; } }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }

		internal Vector3 lossyScale { get { return m_Parent == null ? ls : Vector3.Scale(m_Parent.lossyScale, ls); } }

		public Vector3 position
		{
			get { return m_Parent == null ? lp : m_Parent.position + Vector3.Scale(m_Parent.lossyScale, lp); }
			set { lp = m_Parent == null ? value : Unscale(value - m_Parent.position, m_Parent.lossyScale, lp); }
		}

		static Vector3 Unscale(Vector3 v, Vector3 s, Vector3 keep)
		{
			return new Vector3(s.x != 0f ? v.x / s.x : keep.x, s.y != 0f ? v.y / s.y : keep.y, s.z != 0f ? v.z / s.z : keep.z);
		}

		// Unity's SetParent(p) keeps the world position and scale.
		public void SetParent(Transform p) { SetParent(p, true); }

		internal void SetParent(Transform p, bool worldPositionStays)
		{
			for (Transform t = p; t != null; t = t.m_Parent) if (t == this) return;
			Vector3 v3_Pos = position, v3_Scale = lossyScale;
			List<Transform> old = Siblings;
			if (old != null) old.Remove(this);
			m_Parent = p;
			List<Transform> now = Siblings;
			if (now != null) now.Add(this);
			if (worldPositionStays)
			{
				position = v3_Pos;
				if (p != null) ls = Unscale(v3_Scale, p.lossyScale, ls);
				else ls = v3_Scale;
			}
			Runtime.Refresh(go);
		}

		public Transform GetChild(int index)
		{
			if (go.isPlaceholder && index >= 0)
				while (children.Count <= index) Runtime.MakeChild(go, "Child" + children.Count);
			if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
			return children[index];
		}

		// "a/b" walks down by names; inactive children are found too.
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string st_Part in n.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.children)
					if (c.go.m_Name == st_Part) { found = c; break; }
				if (found == null && t.go.isPlaceholder) found = Runtime.MakeChild(t.go, st_Part).tf;
				if (found == null) return null;
				t = found;
			}
			return t;
		}

		public void SetAsFirstSibling() { MoveTo(0); }
		public void SetAsLastSibling() { MoveTo(int.MaxValue); }

		void MoveTo(int index)
		{
			List<Transform> l = Siblings;
			if (l == null || !l.Remove(this)) return;
			l.Insert(index > l.Count ? l.Count : index, this);
		}
	}

	// Anchors stay where they are: anchoredPosition is the local x/y, rect follows sizeDelta.
	public class RectTransform : Transform
	{
		internal Vector2 m_SizeDelta = new Vector2(100f, 100f), m_Pivot = new Vector2(0.5f, 0.5f), m_AnchorMin = new Vector2(0.5f, 0.5f);

		internal override void CopyFrom(Transform o)
		{
			base.CopyFrom(o);
			RectTransform r = o as RectTransform;
			if ((object)r != null) { m_SizeDelta = r.m_SizeDelta; m_Pivot = r.m_Pivot; m_AnchorMin = r.m_AnchorMin; }
		}

		public Vector2 anchoredPosition { get { return new Vector2(lp.x, lp.y); } set { lp = new Vector3(value.x, value.y, lp.z); } }
		public Vector2 anchorMin { get { return m_AnchorMin; } }
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
		public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }
		public Rect rect { get { return new Rect(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y); } }

		public Vector2 offsetMin
		{
			get { return anchoredPosition - new Vector2(m_SizeDelta.x * m_Pivot.x, m_SizeDelta.y * m_Pivot.y); }
			set
			{
				Vector2 d = value - offsetMin;
				m_SizeDelta = m_SizeDelta - d;
				anchoredPosition = anchoredPosition + new Vector2(d.x * (1f - m_Pivot.x), d.y * (1f - m_Pivot.y));
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + new Vector2(m_SizeDelta.x * (1f - m_Pivot.x), m_SizeDelta.y * (1f - m_Pivot.y)); }
			set
			{
				Vector2 d = value - offsetMax;
				m_SizeDelta = m_SizeDelta + d;
				anchoredPosition = anchoredPosition + new Vector2(d.x * m_Pivot.x, d.y * m_Pivot.y);
			}
		}
	}
}
