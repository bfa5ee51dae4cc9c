using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Telvetro.Engine.Integration;

namespace Telvetro.Engine.DataStructures
{
    /// <summary>
    /// Quad tree on the X/Y plane, the plane the sprites move in. A leaf holding more than
    /// maxObjects splits into four quarters, down to MaxDepth. The outer leaves reach on past
    /// the box, so an object outside it is still held and still found.
    /// </summary>
    public class QuadTree<T> where T : class, ISpatialNode
    {
        /// <summary>
        /// the smallest leaf is the box / 2^MaxDepth, so many objects at one point cannot split it forever
        /// </summary>
        private const int MaxDepth = 8;

        private readonly QuadTree<T> root;
        private readonly int maxObjects;
        private readonly int depth;
        private readonly BoundingBox box;
        private readonly Vector2 min;
        private readonly Vector2 max;
        private QuadTree<T>[] quarters;

        // kept by the root: the leaf of each object, and the largest radius held
        private readonly Dictionary<T, QuadTree<T>> leaves;
        private float maxRadius;

        /// <summary>
        /// the objects of a leaf; empty once it is split
        /// </summary>
        public readonly List<T> Objects;

        /// <summary>
        /// The root reaches to infinity on both axes, so every position lands in some leaf; only
        /// the root owns the leaves dictionary.
        /// </summary>
        public QuadTree(int maxObjects, BoundingBox box)
            : this(null, maxObjects, 0, box, new Vector2(float.NegativeInfinity), new Vector2(float.PositiveInfinity))
        {
            this.leaves = new Dictionary<T, QuadTree<T>>();
        }

        private QuadTree(QuadTree<T> root, int maxObjects, int depth, BoundingBox box, Vector2 min, Vector2 max)
        {
            // A null root means this node is the root.
            this.root = root ?? this;
            this.maxObjects = maxObjects;
            this.depth = depth;
            this.box = box;
            this.min = min;
            this.max = max;
            this.Objects = new List<T>();
        }

        /// <summary>
        /// adds the object to the leaf of its position and returns the leaf that holds it
        /// </summary>
        public QuadTree<T> AddObject(T obj)
        {
            // The search always starts at the root, whichever node AddObject is called on.
            QuadTree<T> leaf = this.root.FindLeaf(obj.Position);
            leaf.Objects.Add(obj);
            this.root.leaves[obj] = leaf;
            this.root.maxRadius = Math.Max(this.root.maxRadius, obj.BoundingSphere.Radius);
            // A leaf at MaxDepth never splits, so it keeps growing past maxObjects.
            if (leaf.Objects.Count > this.maxObjects && leaf.depth < MaxDepth)
            {
                leaf.Split();
            }
            // Split may have moved the object into a quarter, so the root's map is read again
            // rather than returning leaf.
            return this.root.leaves[obj];
        }

        public void RemoveObject(T obj)
        {
            QuadTree<T> leaf;
            // An object the tree does not hold is ignored.
            if (this.root.leaves.Remove(obj, out leaf))
            {
                leaf.Objects.Remove(obj);
            }
        }

        /// <summary>
        /// moves the object to the leaf of its new position and returns the leaf that holds it;
        /// the tree keeps each object's leaf itself, so oldLeaf may be null or out of date
        /// </summary>
        public QuadTree<T> ObjectMoved(T obj, QuadTree<T> oldLeaf)
        {
            QuadTree<T> leaf;
            this.root.maxRadius = Math.Max(this.root.maxRadius, obj.BoundingSphere.Radius);
            // The object stays put while its position still maps to the same leaf; maxRadius only
            // grows, even when objects are removed.
            if (this.root.leaves.TryGetValue(obj, out leaf) && leaf == this.root.FindLeaf(obj.Position))
            {
                return leaf;
            }
            this.RemoveObject(obj);
            return this.AddObject(obj);
        }

        /// <summary>
        /// the leaves whose box the sphere touches, each box reaching out by the largest radius held,
        /// so that a leaf is found whenever an object of it may touch the sphere
        /// </summary>
        public List<QuadTree<T>> GetLeavesInsideSphere(BoundingSphere sphere)
        {
            List<QuadTree<T>> found = new List<QuadTree<T>>();
            // The search radius is widened by the largest radius held; a sphere of radius 2 with a
            // largest radius of 3 finds the leaves within 5 of its centre on X/Y.
            this.AddLeavesInsideSphere(new Vector2(sphere.Center.X, sphere.Center.Y), sphere.Radius + this.root.maxRadius, found);
            return found;
        }

        private void AddLeavesInsideSphere(Vector2 center, float radius, List<QuadTree<T>> found)
        {
            // This tests the reach (min/max), not box, so the outer leaves catch points beyond the
            // box; the distance is zero when the centre lies inside; Z is ignored.
            if (Vector2.DistanceSquared(center, Vector2.Clamp(center, this.min, this.max)) > radius * radius)
            {
                return;
            }
            if (this.quarters == null)
            {
                found.Add(this);
            }
            else
            {
                foreach (QuadTree<T> quarter in this.quarters)
                {
                    quarter.AddLeavesInsideSphere(center, radius, found);
                }
            }
        }

        private QuadTree<T> FindLeaf(Vector3 position)
        {
            QuadTree<T> node = this;
            while (node.quarters != null)
            {
                Vector3 center = (node.box.Min + node.box.Max) * 0.5f;
                // Bit 0 picks the high-X half and bit 1 the high-Y half, matching Split; a point
                // on a centre line goes high. With centre (0,0), the point (5,-3) maps to index 1.
                node = node.quarters[(position.X >= center.X ? 1 : 0) + (position.Y >= center.Y ? 2 : 0)];
            }
            return node;
        }

        private void Split()
        {
            Vector3 center = (this.box.Min + this.box.Max) * 0.5f;
            this.quarters = new QuadTree<T>[4];
            for (int i = 0; i < 4; i++)
            {
                // Each quarter's box is half of this box; its reach keeps this node's outer edges,
                // so the root's infinite edges pass to the outermost leaves. Z keeps the full
                // range.
                bool highX = (i & 1) != 0;
                bool highY = (i & 2) != 0;
                BoundingBox quarter = new BoundingBox(
                    new Vector3(highX ? center.X : this.box.Min.X, highY ? center.Y : this.box.Min.Y, this.box.Min.Z),
                    new Vector3(highX ? this.box.Max.X : center.X, highY ? this.box.Max.Y : center.Y, this.box.Max.Z));
                this.quarters[i] = new QuadTree<T>(this.root, this.maxObjects, this.depth + 1, quarter,
                    new Vector2(highX ? center.X : this.min.X, highY ? center.Y : this.min.Y),
                    new Vector2(highX ? this.max.X : center.X, highY ? this.max.Y : center.Y));
            }

            // hand the objects on to the quarters
            T[] objects = this.Objects.ToArray();
            // The objects are cleared before they are re-added, because AddObject now descends
            // into the quarters; a quarter that gets too many splits again, down to MaxDepth.
            this.Objects.Clear();
            foreach (T obj in objects)
            {
                // Re-adding through the root also rewrites each object's entry in the leaves map.
                this.root.AddObject(obj);
            }
        }
    }
}
