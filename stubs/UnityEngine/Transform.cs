// Stand-in for the Unity engine (UnityEngine.Transform): position, scale and z-rotation of a GameObject in the
// scene tree, with real 2D maths through the parent chain (x/y euler angles are kept but do not rotate).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPositionValue;
        private Vector3 localScaleValue = Vector3.one;
        private Vector3 localEulerAnglesValue;

        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localEulerAnglesValue; }
            set { localEulerAnglesValue = value; }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPositionValue : parentTransform.TransformPoint(localPositionValue); }
            set { localPositionValue = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            // An index outside 0 to childCount - 1 throws ArgumentOutOfRangeException from the
            // list here, while Unity throws its own exception for a child index out of bounds.
            return children[index];
        }

        // Keeps the world position, rotation and scale, as Unity's SetParent(parent) does.
        public void SetParent(Transform newParent)
        {
            if (ReferenceEquals(newParent, parentTransform))
            {
                return;
            }
            // A transform can't become its own parent or its descendant's child: the hierarchy stays as it was
            // (GraphicItem.initWithWorld passes an item's own object as its sprite).
            for (Transform t = newParent; t != null; t = t.parentTransform)
            {
                if (ReferenceEquals(t, this))
                {
                    return;
                }
            }
            Vector3 worldPosition = position;
            float worldAngle = WorldAngle();
            Vector3 worldScale = WorldScale();
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
                Vector3 parentScale = newParent.WorldScale();
                localPositionValue = newParent.InverseTransformPoint(worldPosition);
                localEulerAnglesValue.z = worldAngle - newParent.WorldAngle();
                localScaleValue = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            else
            {
                localPositionValue = worldPosition;
                localEulerAnglesValue.z = worldAngle;
                localScaleValue = worldScale;
            }
            EngineHost.Refresh(gameObject);
        }

        // Links without changing the local values (for the loader and Instantiate).
        internal void AttachTo(Transform newParent)
        {
            parentTransform = newParent;
            newParent.children.Add(this);
        }

        internal void Detach()
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform = null;
            }
        }

        // Finds a descendant by a path of child names separated by '/', inactive ones too.
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.gameObject.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public IEnumerator GetEnumerator()
        {
            // This stub walks a copy of the child list, so children added or removed during the
            // loop don't change what it visits; Unity's enumerator reads the live children by
            // index on each step.
            return new List<Transform>(children).GetEnumerator();
        }

        // Local point to world: scale, rotate by z, move, then the same for each parent.
        public Vector3 TransformPoint(Vector3 point)
        {
            float x = point.x * localScaleValue.x;
            float y = point.y * localScaleValue.y;
            double angle = localEulerAnglesValue.z * Math.PI / 180.0;
            float cos = (float)Math.Cos(angle);
            float sin = (float)Math.Sin(angle);
            Vector3 result = new Vector3(
                x * cos - y * sin + localPositionValue.x,
                x * sin + y * cos + localPositionValue.y,
                point.z * localScaleValue.z + localPositionValue.z);
            return parentTransform == null ? result : parentTransform.TransformPoint(result);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            if (parentTransform != null)
            {
                point = parentTransform.InverseTransformPoint(point);
            }
            float x = point.x - localPositionValue.x;
            float y = point.y - localPositionValue.y;
            double angle = -localEulerAnglesValue.z * Math.PI / 180.0;
            float cos = (float)Math.Cos(angle);
            float sin = (float)Math.Sin(angle);
            return new Vector3(
                Divide(x * cos - y * sin, localScaleValue.x),
                Divide(x * sin + y * cos, localScaleValue.y),
                Divide(point.z - localPositionValue.z, localScaleValue.z));
        }

        private float WorldAngle()
        {
            return localEulerAnglesValue.z + (parentTransform == null ? 0f : parentTransform.WorldAngle());
        }

        private Vector3 WorldScale()
        {
            if (parentTransform == null)
            {
                return localScaleValue;
            }
            Vector3 p = parentTransform.WorldScale();
            return new Vector3(localScaleValue.x * p.x, localScaleValue.y * p.y, localScaleValue.z * p.z);
        }

        private static float Divide(float value, float by)
        {
            return by == 0f ? 0f : value / by;
        }
    }
}
