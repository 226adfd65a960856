/*
 * Generic tree whose nodes come from CreateNode as roots or from AddChildNode, which links the
 * child to its parent; a node owns its child list and can search it depth-first by value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.CaptureThis.Common.Recognition.ValueLists
{
    public class SimpleTreeNode<T>
    {
        private readonly List<SimpleTreeNode<T>> _children = new List<SimpleTreeNode<T>>();

        /// <summary>
        /// Private, so Parent is set only through AddChildNode.
        /// </summary>
        private SimpleTreeNode(T value)
        {
            Value = value;
        }

        public SimpleTreeNode<T> Parent { get; private set; }
        public T Value { get; }

        public static SimpleTreeNode<T> CreateNode(T value)
        {
            var created = new SimpleTreeNode<T>(value);
            return created;
        }

        public SimpleTreeNode<T> AddChildNode(T value)
        {
            var child = new SimpleTreeNode<T>(value) {Parent = this};
            _children.Add(child);
            return child;
        }

        public List<SimpleTreeNode<T>> GetChildNodes()
        {
            // Returns the internal list itself, so adding or removing through it changes this
            // node's children without the Contains check or the Parent link.
            return _children;
        }

        public void RemoveChildNode(SimpleTreeNode<T> node)
        {
            if (!_children.Contains(node))
            {
                throw new ArgumentException("No such childnode", "node");
            }

            _children.Remove(node);
        }

        /// <summary>
        /// Checks each child before descending into it, in insertion order, and never compares this
        /// node's own value; a child with a null Value throws NullReferenceException on Equals.
        /// </summary>
        public SimpleTreeNode<T> FindChildWithValue(T value, bool recursive)
        {
            foreach (var child in _children)
            {
                if (child.Value.Equals(value)) return child;

                if (recursive)
                {
                    if (child.HasChildNodes)
                    {
                        var found = child.FindChildWithValue(value, true);

                        if (found != null)
                        {
                            return found;
                        }
                    }
                }
            }

            return null;
        }

        public bool HasParentNode => Parent != null;
        public bool HasChildNodes => _children.Any();
    }
}
