/*
 * A pooled, content-serialized physics body holding position, velocity, a bounding sphere, mass,
 * per-axis friction and a velocity cap, plus optional child bodies. Initialize() returns an
 * instance to defaults for reuse, while Initialize(from) copies only the value state and leaves
 * every reference field null, so a copy starts detached from trees, owners and handlers. The
 * explicit interface members give sprite code a 2D scale and a Z rotation, and give spatial
 * structures the position and sphere. The zpg_ properties wrap the fields and are kept out of
 * content serialization.
 */
using System.Collections.Generic;
using System.Linq;
using Telvetro.Engine.DataStructures;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Telvetro.Engine.Integration;

namespace Telvetro.Engine.Physics
{
    public sealed class RigidBody : IRecycled, IHasInitialization, ISpriteOwner, ISpatialNode
    {
        /// <summary>
        /// Takes no arguments, so a handler must capture the body or state it works on; the
        /// collision manager invokes it for each enabled body with a positive radius.
        /// </summary>
        public delegate void GeneralCollisionHandler();

        [ContentSerializerIgnore]
        public GeneralCollisionHandler HandleGeneralCollision;

        [ContentSerializer]
        public bool IsEnabled;

        [ContentSerializer]
        public bool IsVisible;

        /// <summary>
        /// When false, the manager skips gravity, friction, movement and leaf tracking for this
        /// body, but still syncs the sphere center and updates its children.
        /// </summary>
        [ContentSerializer]
	    public bool IsMotion;
        
        /// <summary>
        /// A radius of zero or less keeps the body out of every collision test; the center is
        /// overwritten with Position on each physics update.
        /// </summary>
        [ContentSerializer]
        public BoundingSphere BoundSphere;

        /// <summary>
        /// Scales gravity: with Gravity 0.1 and Mass 2, Velocity.Y drops by 0.2 each update; Mass 0
        /// means no gravity.
        /// </summary>
        [ContentSerializer]
        public float Mass;

        /// <summary>
        /// Per-axis fraction removed from velocity each update, and also a dead zone: with
        /// Friction.X 0.1, a Velocity.X of 0.05 snaps to 0 while 2 becomes 1.8.
        /// </summary>
        [ContentSerializer(Optional = true)]
        public Vector3 Friction;

        [ContentSerializer(Optional = true)]
        public Vector3 Scale;

        [ContentSerializer(Optional = true)]
        public Vector3 Rotation;

        [ContentSerializer]
        public Vector3 Position;

        [ContentSerializer]
        public Vector3 Velocity;

        /// <summary>
        /// Symmetric per-component limit: velocity is clamped to the range from -MaxVelocity to
        /// MaxVelocity after friction.
        /// </summary>
        [ContentSerializer]
        public Vector3 MaxVelocity; // velocity cap

        /// <summary>
        /// Updated recursively after the parent, each with its own absolute position; a child
        /// enters collision tests only if it is also added to the manager.
        /// </summary>
        [ContentSerializer]
        public List<RigidBody> Children;

        [ContentSerializer(Optional = true)]
        public string CollisionStrategyName;

        [ContentSerializerIgnore]
        public IRigidBodyCollisionStrategy CollisionStrategy; // polymorphism

        [ContentSerializerIgnore]
        public object Owner;

        [ContentSerializerIgnore]
        public object Tag;

        [ContentSerializerIgnore]
        public QuadTree<RigidBody> Leaf;

        /// <summary>
        /// Given a list by the managers while a quad tree is in use and set to null when the tree
        /// is removed; it holds the bodies this one already resolved against, so the reverse pair
        /// is skipped.
        /// </summary>
        [ContentSerializerIgnore]
        public List<RigidBody> HandledCollisions;

        /// <summary>
        /// Restores reuse defaults: enabled, visible and moving, unit scale and velocity cap,
        /// everything else zero or null.
        /// </summary>
        public void Initialize()
        {
            this.IsEnabled = true;
            this.IsVisible = true;
            this.IsMotion = true;

            this.BoundSphere.Center = Vector3.Zero;
            this.BoundSphere.Radius = 0;

            this.Mass = 0;
            this.Friction = Vector3.Zero;
            this.Scale = Vector3.One;
            this.Rotation = Vector3.Zero;
            this.Position = Vector3.Zero;
            this.Velocity = Vector3.Zero;
            // A zero cap would clamp every velocity to zero and freeze the body, so the default
            // allows one unit per axis per update.
            this.MaxVelocity = Vector3.One;
            this.Children = null;
            this.CollisionStrategy = null;
            this.Owner = null;
            this.Tag = null;
            this.HandleGeneralCollision = null;
            this.Leaf = null;
            this.HandledCollisions = null;
        }

        /// <summary>
        /// Copies value fields one by one from the source, which must not be null; children,
        /// strategy, handlers and tree links are not carried over, so no reference is shared.
        /// </summary>
        public void Initialize(RigidBody from)
        {
            this.IsEnabled = from.IsEnabled;
            this.IsVisible = from.IsVisible;
            this.IsMotion = from.IsMotion;

            this.BoundSphere.Center = from.BoundSphere.Center;
            this.BoundSphere.Radius = from.BoundSphere.Radius;

            this.Mass = from.Mass;
            this.Friction = from.Friction;
            this.Scale = from.Scale;
            this.Rotation = from.Rotation;
            this.Position = from.Position;
            this.Velocity = from.Velocity;
            this.MaxVelocity = from.MaxVelocity;
            this.Children = null;
            this.CollisionStrategy = null;
            this.Owner = null;
            this.Tag = null;
            this.HandleGeneralCollision = null;
            this.Leaf = null;
            this.HandledCollisions = null;
        }

        private bool recyclable;

        public bool IsRecyclable { get { return this.recyclable; } set { this.recyclable = value; } }

        /// <summary>
        /// Sprites get only X and Y; Scale.Z is dropped.
        /// </summary>
        [ContentSerializerIgnore]
        Vector2 ISpriteOwner.Scale {  get { return new Vector2(this.Scale.X, this.Scale.Y); } }

        /// <summary>
        /// Only the Z rotation reaches sprites; the X and Y rotation are ignored here.
        /// </summary>
        [ContentSerializerIgnore]
        float ISpriteOwner.Rotation { get { return this.Rotation.Z; } }

        [ContentSerializerIgnore]
        Vector3 ISpatialNode.Position { get { return this.Position; } }

        [ContentSerializerIgnore]
        BoundingSphere ISpatialNode.BoundingSphere { get { return this.BoundSphere; } }

        /// <summary>
        /// Each zpg_ property reads and writes the matching field directly, so a change through
        /// either one is the same change.
        /// </summary>
        [ContentSerializerIgnore]
        public bool zpg_IsEnabled { get { return this.IsEnabled; } set { this.IsEnabled = value; } }

        [ContentSerializerIgnore]
        public bool zpg_IsVisible { get { return this.IsVisible; } set { this.IsVisible = value; } }

        [ContentSerializerIgnore]
        public bool zpg_IsMotion { get { return this.IsMotion; } set { this.IsMotion = value; } }

        [ContentSerializerIgnore]
        public BoundingSphere zpg_BoundSphere { get { return this.BoundSphere; } set { this.BoundSphere = value; } }

        [ContentSerializerIgnore]
        public float zpg_Mass { get { return this.Mass; } set { this.Mass = value; } }

        [ContentSerializerIgnore]
        public Vector3 zpg_Friction { get { return this.Friction; } set { this.Friction = value; } }

        [ContentSerializerIgnore]
        public Vector3 zpg_Scale { get { return this.Scale; } set { this.Scale = value; } }

        [ContentSerializerIgnore]
        public Vector3 zpg_Rotation { get { return this.Rotation; } set { this.Rotation = value; } }

        [ContentSerializerIgnore]
        public Vector3 zpg_Position { get { return this.Position; } set { this.Position = value; } }

        [ContentSerializerIgnore]
        public Vector3 zpg_Velocity { get { return this.Velocity; } set { this.Velocity = value; } }

        [ContentSerializerIgnore]
        public Vector3 zpg_MaxVelocity { get { return this.MaxVelocity; } set { this.MaxVelocity = value; } }

        /// <summary>
        /// Children, Owner and Tag are read-only through these wrappers, though the returned list
        /// can still be modified in place.
        /// </summary>
        [ContentSerializerIgnore]
        public List<RigidBody> zpg_Children { get { return this.Children; } }

        [ContentSerializerIgnore]
        public object zpg_Owner { get { return this.Owner; } }

        [ContentSerializerIgnore]
        public object zpg_Tag { get { return this.Tag; } }

        
    }
}
