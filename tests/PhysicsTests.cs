/*
 * Builds bodies with a speed cap of 3 per axis, adds four of them to a RigidBodyManager and checks
 * one Update pass: gravity on a body with mass, friction, velocity capping, a child moved through
 * its parent, a disabled body left still, and the manager's counters.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Telvetro.Engine.Physics;
using Xunit;

namespace Telvetro.Tests
{
    public class PhysicsTests
    {
        private static RigidBody NewBody(Vector3 position, Vector3 velocity)
        {
            RigidBody body = new RigidBody();
            body.Initialize();
            body.Position = position;
            body.Velocity = velocity;
            // The cap of 3 on each axis is what cuts the capped body's 5 and -5 down to a move of
            // 3 and -3.
            body.MaxVelocity = new Vector3(3);
            return body;
        }

        [Fact]
        public void UpdateStepsEveryEnabledBody()
        {
            RigidBodyManager manager = new RigidBodyManager();
            manager.Initialize();
            RigidBody falling = manager.AddBody(NewBody(Vector3.Zero, new Vector3(1, 0, 0)));
            falling.Mass = 2;
            RigidBody slowed = manager.AddBody(NewBody(Vector3.Zero, new Vector3(0.4f, 2, 0)));
            slowed.Friction = new Vector3(0.5f, 0.5f, 0);
            RigidBody capped = manager.AddBody(NewBody(Vector3.Zero, new Vector3(5, -5, 0)));
            RigidBody child = NewBody(new Vector3(10, 0, 0), new Vector3(0, 1, 0));
            // The child is never added to the manager; it is reached only through capped.Children,
            // yet it is expected to move by its own velocity.
            capped.Children = new List<RigidBody> { child };
            RigidBody disabled = manager.AddBody(NewBody(Vector3.Zero, new Vector3(1, 1, 0)));
            disabled.IsEnabled = false;

            manager.Update();

            Assert.Equal(new Vector3(1, -0.2f, 0), falling.Velocity);
            Assert.Equal(falling.Position, falling.BoundSphere.Center);
            Assert.Equal(new Vector3(0, 1, 0), slowed.Velocity); // 0.4 snaps to 0, 2 is halved
            Assert.Equal(new Vector3(3, -3, 0), capped.Position);
            Assert.Equal(new Vector3(10, 1, 0), child.Position);
            Assert.Equal(Vector3.Zero, disabled.Position);
            // The disabled body stays at the origin, and both counters are expected to read 4.
            Assert.Equal(4, manager.Stats.PhysicsUpdates);
            Assert.Equal(4, manager.Stats.BodiesInMotion);
        }
    }
}
