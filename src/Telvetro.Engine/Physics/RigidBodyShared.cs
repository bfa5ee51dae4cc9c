/*
 * Declares the contracts the physics code plugs into: a way to reach an object's body, per-body
 * collision responses against another body or a rotated rectangle, a per-body behaviour hook, and
 * the rectangle shape itself.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;

namespace Telvetro.Engine.Physics
{
    public interface IHasRigidBody
    {
        RigidBody RigidBody { get; }
    }

    public class CollisionRect
    {
        public Rectangle Rect;
        public float Rotation;
        private List<CollisionRect> Children;

        [ContentSerializerIgnore]
        public Rectangle zpg_Rect { get { return this.Rect; } set { this.Rect = value; } }

        [ContentSerializerIgnore]
        public float zpg_Rotation { get { return this.Rotation; } set { this.Rotation = value; } }

        [ContentSerializerIgnore]
        private List<CollisionRect> zpg_Children { get { return this.Children; } set { this.Children = value; } }
    }

    public interface IRigidBodyCollisionStrategy
    {
        /// <summary>
        /// me is the body that owns the strategy; the collision manager calls this once from each
        /// side of a hit pair that has a strategy.
        /// </summary>
        void HandleSphereCollision(RigidBody me, RigidBody other);
        void HandleRectangleCollision(RigidBody me, CollisionRect rect);
    }

    public interface IRigidBodyBehaviourStrategy
    {
        void Update(RigidBody rigidBody);
    }

}
