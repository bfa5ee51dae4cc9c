/*
 * Owns the body list and an optional quad tree and steps them once per update: counters are reset,
 * every enabled body and, recursively, its enabled children are moved, and only then does the
 * collision manager test the same list, so collisions see this update's positions and sphere
 * centers. When a quad tree is set, every body is registered in it, its Leaf is kept current as it
 * moves, and the collision manager is told so it switches to leaf-based tests and sets up
 * HandledCollisions.
 */
using System.Collections.Generic;
using Telvetro.Engine.DataStructures;
using Telvetro.Engine.Core;
using Microsoft.Xna.Framework;

namespace Telvetro.Engine.Physics
{
    public class RigidBodyManager : GameObjectBase
    {
        public const float toleranceAboveGround = 0.2f;

        /// <summary>
        /// Subtracted from Velocity.Y once per update, scaled by each body's Mass.
        /// </summary>
        public float Gravity;

        /// <summary>
        /// A field, not a property, so the collision manager's Stats.X++ changes this struct in
        /// place; through a property getter those increments would not compile.
        /// </summary>
        public StatData Stats;


        private List<RigidBody> bodies;

        private QuadTree<RigidBody> quadTree;

        private RigidBodyCollisionManager collisionManager;
        

        protected override void InitializeCore()
        {
            base.InitializeCore();

            this.Gravity = 0.1f;

            this.Stats = new StatData();

            this.quadTree = null;

            this.bodies = new List<RigidBody>();

            this.collisionManager = new RigidBodyCollisionManager(this, this.bodies);
        }

        /// <summary>
        /// Returns a new array on each call; replacing its elements does not change the managed
        /// list.
        /// </summary>
        public RigidBody[] Bodies { get { return this.bodies.ToArray(); } }

        /// <summary>
        /// Without a tree the body's Leaf and HandledCollisions are left as they are; with one, the
        /// body is registered and given an empty HandledCollisions list. Returns the same body.
        /// </summary>
        public RigidBody AddBody(RigidBody body)
        {
            this.bodies.Add(body);
            if (this.quadTree != null)
            {
                body.Leaf = this.quadTree.AddObject(body);
                body.HandledCollisions = new List<RigidBody>();
            }
            return body;
        }

        /// <summary>
        /// List.Remove returns false for a body not in the list; Leaf is cleared either way.
        /// </summary>
        public void RemoveBody(RigidBody body)
        {
            if (this.quadTree != null)
                this.quadTree.RemoveObject(body);
            body.Leaf = null;
            this.bodies.Remove(body);
        }

        /// <summary>
        /// An out-of-range index throws at the first bodies[i] access, before anything is removed.
        /// </summary>
        public void RemoveBody(int i)
        {
            if (this.quadTree != null)
                this.quadTree.RemoveObject(this.bodies[i]);
            this.bodies[i].Leaf = null;
            this.bodies.RemoveAt(i);
        }

        public int BodyCount { get { return this.bodies.Count; } }

        public QuadTree<RigidBody> QuadTree { set { this.SetQuadTree(value); } get { return this.quadTree; } }

        public void SetQuadTree(int maxObjects, BoundingBox box)
        {
            this.QuadTree = new QuadTree<RigidBody>(maxObjects, box);
        }

        /// <summary>
        /// Assigning the tree already in use does nothing; otherwise every body leaves the old tree
        /// and joins the new one with its Leaf stored, and the collision manager is told last,
        /// which creates or drops the HandledCollisions lists.
        /// </summary>
        private void SetQuadTree(QuadTree<RigidBody> value)
        {
            if (this.quadTree != value)
            {
                if (this.quadTree != null)
                {
                    foreach (RigidBody body in this.bodies)
                    {
                        this.quadTree.RemoveObject(body);
                    }
                }
                this.quadTree = value;
                if (this.quadTree != null)
                {
                    foreach (RigidBody body in this.bodies)
                    {
                        body.Leaf = this.quadTree.AddObject(body);
                    }
                }

                this.collisionManager.SetQuadTree(this.quadTree);
            }
        }

        protected override void UpdateCore()
        {
            this.Stats.FrameReset();

            if (this.bodies.Count > 0)
            {
                foreach (RigidBody body in this.bodies)
                {
                    if (body.IsEnabled)
                    {
                        this.UpdatePhysics(body);
                    }
                }

                this.collisionManager.UpdateCore();
            }
        }


        /// <summary>
        /// Order matters: gravity, then the friction dead zone, then scaling and clamping, then the
        /// move. Example with Mass 1, Gravity 0.1, Friction (0.1, 0, 0) and Velocity (0.05, 0, 0):
        /// Y becomes -0.1, X snaps to 0, the clamp to a MaxVelocity of One leaves (0, -0.1, 0), and
        /// Position moves down by 0.1.
        /// </summary>
        private void UpdatePhysics(RigidBody body)
        {
            if (body.IsMotion)
            {
                body.Velocity.Y -= body.Mass * this.Gravity;

                this.ApplyFriction(body);

                // Each component is scaled by one minus its friction and then clamped, so with
                // zero friction a Velocity.X of 3 and a MaxVelocity.X of 1 becomes 1.
                body.Velocity = Vector3.Clamp(body.Velocity * (Vector3.One - body.Friction), -body.MaxVelocity, body.MaxVelocity);
                // No time step is applied, so velocity is in units per update.
                body.Position += body.Velocity;
                this.Stats.BodiesInMotion++;

                if (this.quadTree != null)
                {
                    QuadTree<RigidBody> oldLeaf = body.Leaf;
                    // ObjectMoved receives the old leaf and returns the one now holding the body;
                    // only a different leaf counts as a change.
                    QuadTree<RigidBody> newLeaf = this.quadTree.ObjectMoved(body, oldLeaf);
                    if (oldLeaf != newLeaf)
                    {
                        body.Leaf = newLeaf;
                        this.Stats.BodyLeafChanges++;
                    }
                }
            }

            // Runs even for non-moving bodies, so a Position set from outside still moves the
            // collision sphere.
            body.BoundSphere.Center = body.Position;

            this.Stats.PhysicsUpdates++;

            // Children move by their own velocity only; nothing from the parent's position is
            // added.
            if (body.Children != null && body.Children.Count > 0)
            {
                foreach (RigidBody child in body.Children)
                {
                    if (child.IsEnabled)
                    {
                        this.UpdatePhysics(child);
                    }
                }
            }
        }

        /// <summary>
        /// Dead zone per axis: a component smaller in magnitude than that axis's friction becomes
        /// zero. With friction 0.1, -0.05 becomes 0, but exactly -0.1 stays. A zero or negative
        /// friction leaves the axis unchanged.
        /// </summary>
        private void ApplyFriction(RigidBody body)
        {
            if (body.Friction.X != 0)
            {
                if ((body.Velocity.X < 0 && body.Velocity.X > -body.Friction.X) || (body.Velocity.X > 0 && body.Velocity.X < body.Friction.X))
                    body.Velocity.X = 0;
            }

            if (body.Friction.Y != 0)
            {
                if ((body.Velocity.Y < 0 && body.Velocity.Y > -body.Friction.Y) || (body.Velocity.Y > 0 && body.Velocity.Y < body.Friction.Y))
                    body.Velocity.Y = 0;
            }

            if (body.Friction.Z != 0)
            {
                if ((body.Velocity.Z < 0 && body.Velocity.Z > -body.Friction.Z) || (body.Velocity.Z > 0 && body.Velocity.Z < body.Friction.Z))
                    body.Velocity.Z = 0;
            }
        }

        #region public struct StatData

        public struct StatData
        {
            private const string formatString = "Updates: {0}, In Motion: {1}, Leaf Changes: {2}, Test Loops: {3}, Body Tests/Hits/Handled: {4}/{5}/{6}, General Tests/Hits/Handled: {7}/{8}/{9}";

            public int TestLoops;

            public int BodyTests;
            public int BodyHits;
            public int BodyHitsHandled;

            public int GeneralTests;
            public int GeneralHits;
            public int GeneralHitsHandled;

            public int PhysicsUpdates;
            public int BodiesInMotion;
            public int BodyLeafChanges;

            public void FrameReset()
            {
                this.TestLoops = 0;

                this.BodyTests = 0;
                this.BodyHits = 0;
                this.BodyHitsHandled = 0;

                this.GeneralTests = 0;
                this.GeneralHits = 0;
                this.GeneralHitsHandled = 0;

                this.PhysicsUpdates = 0;
                this.BodiesInMotion = 0;
                this.BodyLeafChanges = 0;
            }

            public override string ToString()
            {
                return (string.Format(formatString, this.PhysicsUpdates, this.BodiesInMotion, this.BodyLeafChanges, this.TestLoops, this.BodyTests, this.BodyHits, this.BodyHitsHandled, this.GeneralTests, this.GeneralHits, this.GeneralHitsHandled));

            }
        }

        #endregion
    }
}
