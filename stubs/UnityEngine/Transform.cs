// Stand-in for Unity's Transform and RectTransform (engine: not rebuilt; hierarchy, positions and rect layout math the code relies on).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Only Self is declared in this stub, while Unity's Space also has World, with value 0.
	/// </summary>
	public enum Space { Self = 1 }

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		internal Vector3 localPos;
		internal Quaternion localRot = Quaternion.identity;
		internal Vector3 scale = Vector3.one;

		internal Transform() { }

		// --- Hierarchy ---
		public Transform parent { get => parentT; set => SetParent(value, true); }
		public Transform root => parentT == null ? this : parentT.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		/// <summary>
		/// A root Transform always gives 0 here, and SetSiblingIndex leaves it where it is, while
		/// Unity orders root objects within their scene.
		/// </summary>
		public int GetSiblingIndex() => parentT == null ? 0 : parentT.children.IndexOf(this);
		public void SetSiblingIndex(int index)
		{
			if (parentT == null) return;
			parentT.children.Remove(this);
			parentT.children.Insert(Mathf.Clamp(index, 0, parentT.children.Count), this);
		}
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position, lossy = lossyScale;
			Quaternion rot = rotation;
			Reparent(p);
			if (worldPositionStays) PlaceInWorld(pos, rot, lossy);
			gameObject.UpdateActivation();
		}

		internal void Reparent(Transform p)
		{
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
		}

		internal void PlaceInWorld(Vector3 pos, Quaternion rot, Vector3 lossy)
		{
			position = pos;
			rotation = rot;
			Vector3 ps = parentT == null ? Vector3.one : parentT.lossyScale;
			localScale = new Vector3(lossy.x / ps.x, lossy.y / ps.y, lossy.z / ps.z);
		}

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		// --- Position, rotation, scale ---
		public virtual Vector3 localPosition { get => localPos; set => localPos = value; }
		public Quaternion localRotation { get => localRot; set => localRot = Quaternion.Normalize(value); }
		public Vector3 localScale { get => scale; set => scale = value; }

		public Vector3 position
		{
			get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
			set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => parentT == null ? localRot : parentT.rotation * localRot;
			set => localRot = Quaternion.Normalize(parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value);
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => parentT == null ? scale : Vector3.Scale(parentT.lossyScale, scale);

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localPosition + localRot * Vector3.Scale(scale, p);
			return parentT == null ? local : parentT.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentT != null) p = parentT.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRot) * (p - localPosition);
			return new Vector3(v.x / scale.x, v.y / scale.y, v.z / scale.z);
		}

		public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
		public void Rotate(Vector3 axis, float angle, Space relativeTo) => Turn(Quaternion.AngleAxis(angle, axis), relativeTo);

		void Turn(Quaternion q, Space relativeTo)
		{
			if (relativeTo == Space.Self) localRot = localRot * q;
			else rotation = q * rotation;
		}

		// A plain Transform turned into a RectTransform (AddComponent<RectTransform>, RequireComponent).
		internal void BecomeRect()
		{
			var rt = new RectTransform { parentT = parentT, children = children, localPos = localPos, localRot = localRot, scale = scale };
			if (parentT != null) parentT.children[parentT.children.IndexOf(this)] = rt;
			foreach (Transform c in children) c.parentT = rt;
			rt.go = go;
			go.components[0] = rt;
			destroyed = true;
		}

		internal virtual void CopyTo(Transform t)
		{
			t.localPos = localPos;
			t.localRot = localRot;
			t.scale = scale;
		}
	}

	public sealed class RectTransform : Transform
	{
		Vector2 anchorMinV = new Vector2(0.5f, 0.5f), anchorMaxV = new Vector2(0.5f, 0.5f), pivotV = new Vector2(0.5f, 0.5f);
		Vector2 sizeDeltaV = new Vector2(100, 100), anchoredPos;

		public RectTransform() { }

		public Vector2 anchorMin { get => anchorMinV; set => anchorMinV = value; }
		public Vector2 anchorMax { get => anchorMaxV; set => anchorMaxV = value; }
		public Vector2 sizeDelta { get => sizeDeltaV; set => sizeDeltaV = value; }
		public Vector2 anchoredPosition { get => anchoredPos; set => anchoredPos = value; }
		public Vector2 pivot { get => pivotV; set => pivotV = value; }

		public Vector3 anchoredPosition3D
		{
			get => new Vector3(anchoredPos.x, anchoredPos.y, localPos.z);
			set { anchoredPos = new Vector2(value.x, value.y); localPos.z = value.z; }
		}

		// offsetMin is the lower-left corner relative to the lower-left anchor; offsetMax the upper-right
		// corner relative to the upper-right anchor. Setting one keeps the other corner in place.
		public Vector2 offsetMin
		{
			get => anchoredPos - Vector2.Scale(sizeDeltaV, pivotV);
			set
			{
				Vector2 max = offsetMax;
				sizeDeltaV = max - value;
				anchoredPos = value + Vector2.Scale(sizeDeltaV, pivotV);
			}
		}

		public Vector2 offsetMax
		{
			get => offsetMin + sizeDeltaV;
			set
			{
				Vector2 min = offsetMin;
				sizeDeltaV = value - min;
				anchoredPos = min + Vector2.Scale(sizeDeltaV, pivotV);
			}
		}

		Rect ParentRect
		{
			get
			{
				if (parentT is RectTransform p) return p.rect;
				return new Rect(0, 0, Screen.width, Screen.height);
			}
		}

		bool IsRootCanvas => parentT == null && go != null && go.GetComponent<Canvas>() != null;

		public Rect rect
		{
			get
			{
				Vector2 size = IsRootCanvas ? new Vector2(Screen.width, Screen.height)
					: Vector2.Scale(ParentRect.size, anchorMaxV - anchorMinV) + sizeDeltaV;
				return new Rect(-pivotV.x * size.x, -pivotV.y * size.y, size.x, size.y);
			}
		}

		// The pivot's position in the parent: the anchor box interpolated at the pivot, plus anchoredPosition.
		public override Vector3 localPosition
		{
			get
			{
				if (IsRootCanvas) return new Vector3(Screen.width * pivotV.x, Screen.height * pivotV.y, localPos.z);
				Vector2 r = AnchorReference();
				return new Vector3(r.x + anchoredPos.x, r.y + anchoredPos.y, localPos.z);
			}
			set
			{
				Vector2 r = AnchorReference();
				anchoredPos = new Vector2(value.x - r.x, value.y - r.y);
				localPos.z = value.z;
			}
		}

		Vector2 AnchorReference()
		{
			if (!(parentT is RectTransform)) return Vector2.zero;
			Rect p = ParentRect;
			Vector2 anchor = anchorMinV + Vector2.Scale(anchorMaxV - anchorMinV, pivotV);
			return p.position + Vector2.Scale(p.size, anchor);
		}

		// Bottom-left, top-left, top-right, bottom-right, in world space.
		public void GetWorldCorners(Vector3[] corners)
		{
			// A null or short array throws in this stub, while Unity logs an error and returns
			// when the array is null or has fewer than four elements.
			Rect r = rect;
			corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0));
			corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0));
			corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0));
			corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0));
		}

		internal override void CopyTo(Transform t)
		{
			base.CopyTo(t);
			var r = (RectTransform)t;
			r.anchorMinV = anchorMinV; r.anchorMaxV = anchorMaxV; r.pivotV = pivotV;
			r.sizeDeltaV = sizeDeltaV; r.anchoredPos = anchoredPos;
		}
	}
}
