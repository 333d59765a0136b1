// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform. World position is the parent's world
// position plus the local position (no scale or rotation composition); rotations do compose.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform p;
        internal readonly List<Transform> kids = new List<Transform>();
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;

        public Transform parent
        {
            get => p;
            set => SetParent(value, true);
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (ReferenceEquals(newParent, p)) return;
            for (Transform t = newParent; t is not null; t = t.p)
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot make '" + name + "' a child of itself or of one of its children.");
                    return;
                }
            Vector3 position = this.position;
            Quaternion rotation = this.rotation;
            bool was = go.activeInHierarchy;
            p?.kids.Remove(this);
            p = newParent;
            newParent?.kids.Add(this);
            if (worldPositionStays)
            {
                this.position = position;
                this.rotation = rotation;
            }
            Engine.ActivationChanged(go, was);
        }

        public Transform root => p is null ? this : p.root;
        public int childCount => kids.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= kids.Count) throw new UnityException("Transform child out of bounds");
            return kids[index];
        }

        public int GetSiblingIndex() => p is null ? new List<GameObject>(Engine.Roots).IndexOf(go) : p.kids.IndexOf(this);

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 localScale { get => ls; set => ls = value; }

        public Vector3 position
        {
            get => p is null ? lp : p.position + lp;
            set => lp = p is null ? value : value - p.position;
        }

        public Quaternion rotation
        {
            get => p is null ? lr : p.rotation * lr;
            set => lr = p is null ? value : Quaternion.Inverse(p.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }

        public void LookAt(Transform target)
        {
            Vector3 forward = target.position - position;
            if (forward != Vector3.zero) rotation = Quaternion.LookRotation(forward, new Vector3(0, 1, 0));
        }
    }

    // anchoredPosition is the local position's x and y (anchors at the parent's pivot); rect is sizeDelta around a
    // centred pivot.
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        public Vector2 anchoredPosition
        {
            get => new Vector2(lp.x, lp.y);
            set => lp = new Vector3(value.x, value.y, lp.z);
        }

        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }
}
