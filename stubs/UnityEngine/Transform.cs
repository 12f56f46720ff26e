// Stands in for Unity's Transform: world position, parent and children in order.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        private Vector3 worldPosition;

        /// <summary>
        /// Moving a transform moves its children with it.
        /// </summary>
        public Vector3 position
        {
            get => worldPosition;
            set
            {
                Vector3 delta = value - worldPosition;
                worldPosition = value;
                foreach (Transform child in children)
                {
                    child.position += delta;
                }
            }
        }

        /// <summary>
        /// Setting the parent keeps the world position.
        /// </summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }
}
