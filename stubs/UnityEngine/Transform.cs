// Stand-in for Unity's Transform: a hierarchy with positions and rotations about Z (the game is 2D);
// localScale is kept for the scripts to read but scales nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        Quaternion _localRotation = Quaternion.identity;
        internal Transform _parent;
        internal List<Transform> _children = new List<Transform>();

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition; }
            set { localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            // A z part of the value is dropped, where Unity would tilt the object out of the
            // plane.
            set { rotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg - 90)); }
        }

        public Vector3 right => rotation * Vector3.right;
        public Vector3 forward => Vector3.forward;

        /// <summary>Setting the parent keeps the world position and rotation.</summary>
        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                _parent?._children.Remove(this);
                _parent = value;
                value?._children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];
    }
}
