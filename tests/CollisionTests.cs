/*
 * Tests RigidBodyManager's collision pass: bounces, handler calls and Stats counters per Update,
 * that a quad tree set before or after the bodies gives frame-for-frame the same results as none,
 * and that disabled, flat, strategyless and removed bodies drop out. RecordingStrategy reverses
 * velocity and records each call as a (me, other) pair.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Telvetro.Engine.DataStructures;
using Telvetro.Engine.Physics;
using Xunit;

namespace Telvetro.Tests
{
    public class CollisionTests
    {
        /// <summary>
        /// bounces as DefaultRigidBodyCollisionStrategy does, and keeps each call
        /// </summary>
        private class RecordingStrategy : IRigidBodyCollisionStrategy
        {
            public readonly List<(RigidBody Me, RigidBody Other)> Calls = new List<(RigidBody, RigidBody)>();

            public void HandleSphereCollision(RigidBody me, RigidBody other)
            {
                this.Calls.Add((me, other));
                // Reversing velocity, as the default strategy does in the first test, lets each
                // pair part after one meeting.
                me.Velocity = -me.Velocity;
            }

            public void HandleRectangleCollision(RigidBody me, CollisionRect rect)
            {
            }
        }

        /// <summary>
        /// Every ball gets radius 1 and a sphere centred on its position; MaxVelocity 3 stays above
        /// every speed used here. AddBody's return value is used as the body.
        /// </summary>
        private static RigidBody AddBall(RigidBodyManager manager, float x, float y, float vx, float vy, IRigidBodyCollisionStrategy strategy)
        {
            RigidBody body = new RigidBody();
            body.Initialize();
            body.Position = new Vector3(x, y, 0);
            body.BoundSphere.Center = body.Position;
            body.Velocity = new Vector3(vx, vy, 0);
            body.MaxVelocity = new Vector3(3);
            body.BoundSphere.Radius = 1;
            body.CollisionStrategy = strategy;
            return manager.AddBody(body);
        }

        private static RigidBodyManager NewManager()
        {
            RigidBodyManager manager = new RigidBodyManager();
            manager.Initialize();
            return manager;
        }

        [Fact]
        public void TouchingBodiesBounceBackAndMoveApart()
        {
            RigidBodyManager manager = NewManager();
            RigidBody left = AddBall(manager, 0, 0, 1, 0, new DefaultRigidBodyCollisionStrategy());
            // At 2.5 apart with radius 1 the balls do not touch yet; the asserts expect the first
            // Update to move them into contact and bounce both, and the second to carry them back
            // to 0 and 2.5.
            RigidBody right = AddBall(manager, 2.5f, 0, -1, 0, new DefaultRigidBodyCollisionStrategy());
            int general = 0;
            left.HandleGeneralCollision = () => general++;
            right.HandleGeneralCollision = () => general++;

            manager.Update();

            Assert.Equal(new Vector3(-1, 0, 0), left.Velocity);
            Assert.Equal(new Vector3(1, 0, 0), right.Velocity);
            Assert.Equal(2, general);
            // One loop, one pair test, one hit, one hit handled: the pair is handled once, yet
            // both bodies' general handlers run, so general is 2.
            Assert.Equal((1, 1, 1, 1), (manager.Stats.TestLoops, manager.Stats.BodyTests, manager.Stats.BodyHits, manager.Stats.BodyHitsHandled));

            manager.Update();

            Assert.Equal(new Vector3(0, 0, 0), left.Position);
            Assert.Equal(new Vector3(2.5f, 0, 0), right.Position);
            Assert.Equal(0, manager.Stats.BodyHits);
            Assert.Equal(4, general);

            // recycled from the other body, the left one drops its handler and tag
            left.Tag = "old";
            // Recycled from right, left no longer has its own handler, so the count rises by one,
            // not two.
            left.Initialize(right);
            manager.Update();
            Assert.Equal(5, general);
            Assert.Null(left.Tag);
        }

        /// <summary>
        /// A and B meet, then B meets C; the frames' velocities and hits, and each strategy's calls
        /// </summary>
        private static List<string> RunScene(int tree)
        {
            BoundingBox box = new BoundingBox(new Vector3(-4), new Vector3(4));
            RigidBodyManager manager = NewManager();
            // Mode 1 sets the tree before bodies are added, mode 2 assigns one after, and mode 0
            // uses none.
            if (tree == 1)
            {
                manager.SetQuadTree(1, box);
            }
            RecordingStrategy[] strategies = { new RecordingStrategy(), new RecordingStrategy(), new RecordingStrategy() };
            RigidBody[] bodies =
            {
                AddBall(manager, 0, 0, 1, 0, strategies[0]),
                AddBall(manager, 3, 0, -1, 0, strategies[1]),
                AddBall(manager, 5, 5, 0, -1, strategies[2]),
            };
            if (tree == 2)
            {
                manager.QuadTree = new QuadTree<RigidBody>(1, box);
                // Assigning the tree after the bodies exist is expected to place each of them, so
                // every Leaf is set.
                Assert.DoesNotContain(null, bodies.Select(b => b.Leaf));
            }

            List<string> frames = new List<string>();
            for (int frame = 0; frame < 6; frame++)
            {
                manager.Update();
                // Each frame adds one line of the three velocities and the hit count, then one
                // line per strategy of its calls as body indices; the calls are cleared so the
                // next frame starts empty.
                frames.Add(string.Join(" ", bodies.Select(b => b.Velocity)) + " hits " + manager.Stats.BodyHits);
                foreach (RecordingStrategy strategy in strategies)
                {
                    frames.Add(string.Join(" ", strategy.Calls.Select(c => System.Array.IndexOf(bodies, c.Me) + ">" + System.Array.IndexOf(bodies, c.Other))));
                    strategy.Calls.Clear();
                }
            }
            return frames;
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void QuadTreeGivesTheSameCollisionsAsWithout(int tree)
        {
            // The plain run is the reference: exactly two frames with one hit, plus a 1>2 call,
            // show both meetings happen, and each tree run must match it line for line, call order
            // included.
            List<string> expected = RunScene(0);

            Assert.Equal(2, expected.Count(f => f.EndsWith("hits 1")));
            Assert.Contains("1>2", expected);
            Assert.Equal(expected, RunScene(tree));
        }

        [Fact]
        public void SpheresTouchingAcrossALeafBetweenAreFound()
        {
            RigidBodyManager manager = NewManager();
            // With radius 2, A and B are 3.8 apart and each is about 2.76 from C, so all three
            // pairs touch. One object per leaf splits the box at (0,0), then the x≥0, y≥0 quarter
            // at (2,2): A lands in x<0, y≥0, B in x≥2, y<2, and C in x<2, y≥2, leaving an empty
            // leaf between A and B that the widened search must reach past.
            foreach (Vector2 at in new[] { new Vector2(-0.9f, 1), new Vector2(2.9f, 1), new Vector2(1, 3) })
            {
                AddBall(manager, at.X, at.Y, 0, 0, new RecordingStrategy()).BoundSphere.Radius = 2;
            }
            manager.SetQuadTree(1, new BoundingBox(new Vector3(-4), new Vector3(4)));

            manager.Update();

            Assert.Equal(3, manager.Stats.BodyHits);
        }

        [Fact]
        public void DisabledFlatOrStrategylessBodiesAreNotTested()
        {
            RigidBodyManager manager = NewManager();
            RecordingStrategy strategy = new RecordingStrategy();
            // The disabled and zero-radius balls sit 0.5 from this one, and the two strategyless
            // balls are 0.5 apart, yet only two pair tests and no hits are expected.
            AddBall(manager, 0, 0, 0, 0, strategy);
            AddBall(manager, 0.5f, 0, 0, 0, new RecordingStrategy()).IsEnabled = false;
            AddBall(manager, 0, 0.5f, 0, 0, new RecordingStrategy()).BoundSphere.Radius = 0;
            AddBall(manager, 10, 0, 0, 0, null);
            AddBall(manager, 10, 0.5f, 0, 0, null);

            manager.Update();

            Assert.Empty(strategy.Calls);
            Assert.Equal(2, manager.Stats.BodyTests);
            Assert.Equal(0, manager.Stats.BodyHits);
        }

        [Fact]
        public void RemovedBodyLeavesTheTreeAndCanComeBack()
        {
            RigidBodyManager manager = NewManager();
            RecordingStrategy strategy = new RecordingStrategy();
            RigidBody first = AddBall(manager, 0, 0, 0, 0, strategy);
            AddBall(manager, 1, 0, 0, 0, strategy);
            manager.SetQuadTree(1, new BoundingBox(new Vector3(-4), new Vector3(4)));

            // Removal is expected to clear the body's Leaf as well as stop its collisions.
            manager.RemoveBody(first);
            manager.Update();
            Assert.Empty(strategy.Calls);
            Assert.Null(first.Leaf);

            manager.AddBody(first);
            manager.Update();
            // Both balls share one strategy, so the single hit gives one call for each side.
            Assert.Equal(2, strategy.Calls.Count);
            Assert.Equal(1, manager.Stats.BodyHits);

            // This overload takes an index; first was re-added at the end, so index 0 is now the
            // other ball.
            manager.RemoveBody(0);
            manager.Update();
            Assert.Equal(new[] { first }, manager.Bodies);
            Assert.Equal(0, manager.Stats.BodyHits);
        }

        [Fact]
        public void ManyBodiesAtOnePointAreEachHandledOncePerPair()
        {
            RigidBodyManager manager = NewManager();
            manager.SetQuadTree(2, new BoundingBox(new Vector3(-4), new Vector3(4)));
            for (int i = 0; i < 20; i++)
            {
                // Twenty balls at one point never separate, so splitting stops at QuadTree's depth
                // 8 with all twenty in one leaf; 20·19/2 = 190 distinct pairs, each expected to
                // count once.
                AddBall(manager, 1, 1, 0, 0, new RecordingStrategy());
            }

            manager.Update();

            Assert.Equal(20 * 19 / 2, manager.Stats.BodyHits);
        }
    }
}
