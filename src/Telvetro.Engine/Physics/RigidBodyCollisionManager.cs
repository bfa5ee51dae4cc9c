/*
 * Runs the per-frame collision pass over the very list the body manager owns, so bodies added or
 * removed there show up here. Without a quad tree it tests every pair once by index; with one,
 * each body tests only objects in leaves its sphere touches, and the HandledCollisions lists stop
 * a hit pair from being resolved again from the other side. A pair is tested only when both bodies
 * are enabled with a positive radius and at least one has a strategy, and hits go to each side's
 * strategy. All counts go to the manager's Stats.
 */
using System.Collections.Generic;
using Telvetro.Engine.DataStructures;

namespace Telvetro.Engine.Physics
{
    public class RigidBodyCollisionManager
    {
        /// <summary>
        /// Used only to reach Stats, which is incremented in place.
        /// </summary>
        private RigidBodyManager manager;
        private List<RigidBody> bodies;
        private QuadTree<RigidBody> quadTree;

        /// <summary>
        /// Reset on each call to HandleCollision so BodyHitsHandled counts each pair at most once.
        /// </summary>
        private bool handled;

        public RigidBodyCollisionManager(RigidBodyManager manager, List<RigidBody> bodies)
        {
            this.manager = manager;
            this.bodies = bodies;

            this.quadTree = null;
        }

        /// <summary>
        /// Creates the lists on the switch from no tree to a tree and drops them on the switch
        /// back; swapping one tree for another keeps the existing lists.
        /// </summary>
        public void SetQuadTree(QuadTree<RigidBody> quadTree)
        {
            if (quadTree != null)
            {
                if (this.quadTree == null)
                {
                    foreach (RigidBody body in this.bodies)
                    {
                        body.HandledCollisions = new List<RigidBody>();
                    }
                }
            }
            else
            {
                if (this.quadTree != null)
                {
                    foreach (RigidBody body in this.bodies)
                    {
                        body.HandledCollisions = null;
                    }
                }
            }
            this.quadTree = quadTree;
        }

        public void UpdateCore()
        {
            // Needed because HandleCollisions reads bodies[Count - 1], which would throw on an
            // empty list.
            if (this.bodies.Count > 0)
            {
                if (this.quadTree == null)
                {
                    this.HandleCollisions();
                }
                else
                {
                    this.HandleCollisionsByQuadTree();
                }
            }
        }

        private void HandleCollisions()
        {
            // first loop through all the bodies but the last, 0 - Count - 1
            for (int i = 0; i < this.bodies.Count - 1; i++)
            {
                RigidBody body1 = this.bodies[i];

                // A disabled or zero-radius body1 skips its general handler and all of its pairs.
                if (body1.IsEnabled && body1.BoundSphere.Radius > 0)
                {
                    // handle general collisions (e.g., ground collision)
                    if (body1.HandleGeneralCollision != null)
                    {
                        this.manager.Stats.GeneralTests++;
                        body1.HandleGeneralCollision();
                    }

                    // now loop through bodies i + 1 - Count
                    for (int j = i + 1; j < this.bodies.Count; j++)
                    {
                        RigidBody body2 = this.bodies[j];
                        if (body2.IsEnabled && body2.BoundSphere.Radius > 0)
                        {
                            // Checked before the intersection test, so two bodies without
                            // strategies pass through each other untested.
                            if (body1.CollisionStrategy != null || body2.CollisionStrategy != null)
                            {
                                this.manager.Stats.BodyTests++;
                                if (body1.BoundSphere.Intersects(body2.BoundSphere))
                                {
                                    this.HandleCollision(body1, body2);
                                    this.manager.Stats.BodyHits++;
                                }
                            }
                        }
                        // Counts every inner iteration, skipped or not, so n bodies that all pass
                        // the outer check give n(n-1)/2.
                        this.manager.Stats.TestLoops++;
                    }
                }   
            }

            // handle collisions for the last body
            RigidBody body = this.bodies[this.bodies.Count - 1];

            this.manager.Stats.GeneralTests++;
            // GeneralHits counts the last body if it is collidable; GeneralHitsHandled counts it
            // only if it also has a handler.
            if (body.IsEnabled && body.BoundSphere.Radius > 0)
            {
                this.manager.Stats.GeneralHits++;
                if (body.HandleGeneralCollision != null)
                {
                    body.HandleGeneralCollision();
                    this.manager.Stats.GeneralHitsHandled++;
                }
            }
        }

        /// <summary>
        /// Every body, the last included, takes a turn as body1, so each collidable body gets its
        /// general handler here too.
        /// </summary>
        private void HandleCollisionsByQuadTree()
        {
            // now, for each body figure out which quadtree leaf it's in and test each for intersection
            for (int i = 0; i < this.bodies.Count; i++)
            {
                RigidBody body1 = this.bodies[i];

                if (body1.IsEnabled && body1.BoundSphere.Radius > 0)
                {
                    // handle general collisions (e.g., ground collision)
                    if (body1.HandleGeneralCollision != null)
                    {
                        this.manager.Stats.GeneralTests++;
                        body1.HandleGeneralCollision();
                    }

                    // Cleared at the start of body1's own turn, so a body's list holds the bodies
                    // it hit during its latest turn; when body2's list already names body1, that
                    // pair is skipped.
                    body1.HandledCollisions.Clear();
                    // get all leaf nodes which contain anything body1 collides with
                    List<QuadTree<RigidBody>> leaves = this.quadTree.GetLeavesInsideSphere(body1.BoundSphere);

                    foreach (QuadTree<RigidBody> leaf in leaves)
                    {
                        // for each leaf, iterate through its objects and check for collisions
                        // with any object that we are still interested in, and has not yet
                        // been checked
                        for (int j = 0; j < leaf.Objects.Count; j++)
                        {
                            RigidBody body2 = leaf.Objects[j];

                            // Note: we are using Reference compare here
                            // so a body is never tested against itself
                            if (body1 != body2 && body2.IsEnabled && body2.BoundSphere.Radius > 0)
                            {
                                if (body1.CollisionStrategy != null || body2.CollisionStrategy != null)
                                {
                                    // Only hits are recorded, so a pair that does not intersect is
                                    // tested from both sides and counted twice in BodyTests.
                                    if (!body2.HandledCollisions.Contains(body1))
                                    {
                                        this.manager.Stats.BodyTests++;
                                        if (body1.BoundSphere.Intersects(body2.BoundSphere))
                                        {
                                            this.HandleCollision(body1, body2);
                                            body1.HandledCollisions.Add(body2);
                                            this.manager.Stats.BodyHits++;
                                        }
                                    }
                                }

                            }
                            // Counts every object visited in every leaf, body1 itself included.
                            this.manager.Stats.TestLoops++;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// body1's strategy runs first, so whatever it changes on body1 is already visible when
        /// body2's strategy reads body1 as its other body.
        /// </summary>
        private void HandleCollision(RigidBody body1, RigidBody body2)
        {
            this.handled = false;
            if (body1.CollisionStrategy != null)
            {
                body1.CollisionStrategy.HandleSphereCollision(body1, body2);
                this.manager.Stats.BodyHitsHandled++;
                this.handled = true;
            }
            if (body2.CollisionStrategy != null)
            {
                body2.CollisionStrategy.HandleSphereCollision(body2, body1);
                // When both strategies run, the pair still adds only one to BodyHitsHandled.
                if (!this.handled) this.manager.Stats.BodyHitsHandled++;
            }
        }
    }
}
