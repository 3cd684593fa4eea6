// Stand-in for Unity's Transform and RectTransform: a real hierarchy with local and world position,
// scale and euler angles (parent rotation is not applied to child positions).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		public Transform parent
		{
			get => parentTransform;
			set => SetParent(value);
		}

		public Transform root => parentTransform == null ? this : parentTransform.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		/// <summary>
		/// Local position, scale and angles stay as they were, so the world position moves with the
		/// new parent, unlike Unity, whose parent setter and SetParent keep the world position by
		/// default.
		/// </summary>
		public void SetParent(Transform newParent)
		{
			if (parentTransform == newParent) return;
			bool wasActive = gameObject.activeInHierarchy;
			var oldScene = gameObject.scene;
			SetParentRaw(newParent);
			if (newParent == null) gameObject.sceneOf = oldScene;
			bool isActive = gameObject.activeInHierarchy;
			if (wasActive != isActive) Host.ActivationChanged(gameObject, isActive);
		}

		internal void SetParentRaw(Transform newParent)
		{
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
		}

		internal void ResetHierarchy() { children = new List<Transform>(); parentTransform = null; }

		public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

		public Vector3 position
		{
			get => parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition);
			set
			{
				if (parentTransform == null) { localPosition = value; return; }
				Vector3 s = parentTransform.lossyScale, d = value - parentTransform.position;
				localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
			}
		}

		public Vector3 eulerAngles
		{
			get => parentTransform == null ? localEulerAngles : Wrap(parentTransform.eulerAngles + localEulerAngles);
			set => localEulerAngles = Wrap(parentTransform == null ? value : value - parentTransform.eulerAngles);
		}

		static float Wrap(float a) { a %= 360f; return a < 0 ? a + 360f : a; }
		static Vector3 Wrap(Vector3 v) => new Vector3(Wrap(v.x), Wrap(v.y), Wrap(v.z));

		public void Rotate(Vector3 eulers) => localEulerAngles = Wrap(localEulerAngles + eulers);
		public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle));
		/// <summary>
		/// Moves along world axes, unlike Unity's Translate, which by default moves along the
		/// object's own rotated axes.
		/// </summary>
		public void Translate(float x, float y, float z) => position = position + new Vector3(x, y, z);

		public Transform Find(string n)
		{
			Transform current = this;
			foreach (var part in n.Split('/'))
			{
				Transform next = null;
				foreach (var child in current.children) if (child.gameObject.name == part) { next = child; break; }
				if (next == null) return null;
				current = next;
			}
			return current;
		}

		public int GetSiblingIndex() => parentTransform == null ? 0 : parentTransform.children.IndexOf(this);
		public void SetSiblingIndex(int index)
		{
			if (parentTransform == null) return;
			var list = parentTransform.children;
			list.Remove(this);
			list.Insert(Mathf.Max(0, Mathf.Min(index, list.Count)), this);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Vector2 offsetMax;

		public Vector2 anchoredPosition
		{
			get => localPosition;
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}

		/// <summary>
		/// Assumes a centred pivot and a size equal to sizeDelta, unlike Unity, where rect also
		/// depends on the pivot and anchor spread.
		/// </summary>
		public Rect rect => new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y);
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}
}
