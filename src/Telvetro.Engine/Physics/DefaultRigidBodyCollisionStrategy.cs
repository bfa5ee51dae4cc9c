/*
 * Answers every sphere or rectangle contact by negating the body's whole velocity, sending it
 * straight back along its path.
 */
namespace Telvetro.Engine.Physics
{
    public class DefaultRigidBodyCollisionStrategy : IRigidBodyCollisionStrategy
    {
        public void HandleSphereCollision(RigidBody me, RigidBody other)
        {
            me.Velocity = -me.Velocity;
        }

        public void HandleRectangleCollision(RigidBody me, CollisionRect rect)
        {
            me.Velocity = -me.Velocity;
        }
    }
}
