/*
 * Runs 2D sprite code inside the shared Game fixture: an Animation switching sprites over time, an
 * Animation copied from another with a child sprite and tiling, and RigidBodySprites that collide
 * through a named collision strategy and pass their body to a behaviour strategy found by type
 * name. KeepBodyBehaviour is that strategy; its static Body field shows which body it got.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Telvetro.Engine.Components;
using Telvetro.Engine.Graphics2D;
using Telvetro.Engine.Integration;
using Telvetro.Engine.Physics;
using Xunit;

namespace Telvetro.Tests
{
    /// <summary>
    /// a behaviour strategy that content names; keeps the body it was last given
    /// </summary>
    public class KeepBodyBehaviour : IRigidBodyBehaviourStrategy
    {
        /// <summary>
        /// Static, so it is shared by every test that updates a sprite.
        /// </summary>
        public static RigidBody Body;

        public void Update(RigidBody rigidBody)
        {
            Body = rigidBody;
        }
    }

    [Collection("Game")]
    public class SpriteTests
    {
        private readonly GameFixture fixture;

        public SpriteTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        private static RigidBodySprite NewSprite(string collisionStrategyName)
        {
            RigidBodySprite sprite = new RigidBodySprite();
            sprite.Initialize();
            sprite.Animation.AddSprite("cursor1");
            sprite.Body.CollisionStrategyName = collisionStrategyName;
            // The full type name of KeepBodyBehaviour above, set before LoadContent.
            sprite.BehaviourStrategyName = "Telvetro.Tests.KeepBodyBehaviour";
            sprite.LoadContent();
            return sprite;
        }

        [Fact]
        public void AnimationLoadsItsSpritesAndStepsThroughThem()
        {
            this.fixture.Invoke(() =>
            {
                Animation animation = new Animation();
                animation.Initialize();
                Sprite first = animation.AddSprite("cursor1");
                // Set before the second sprite is added, which is expected to take the same 0.5.
                first.AnimationTimeBase = 0.5f;
                Sprite second = animation.AddSprite("cursor1");

                Assert.Equal(16, first.Texture.Width);
                Assert.Equal(new Vector2(8, 8), first.Origin);
                Assert.Equal(0.5f, second.AnimationTimeBase);

                // At 0.3 a step, the second update has counted 0.3, under 0.5, so the sprite
                // holds; the third reaches 0.6 and wraps to the first.
                Services.ElapsedTime = 0.3f;
                animation.Update(); // the timer starts run out
                Assert.Same(second, animation.Sprite);
                animation.Update();
                Assert.Same(second, animation.Sprite);
                animation.Update();
                Assert.Same(first, animation.Sprite);
            });
        }

        [Fact]
        public void AnimationCopiesJoinsChildrenAndFollowsItsOwner()
        {
            this.fixture.Invoke(() =>
            {
                Animation animation = new Animation();
                animation.Initialize();
                animation.Name = "walk";
                // Sprite 0 lists sprite 1 as its child; sprite 1 repeats once more across, which
                // doubles its 16-pixel width to 32.
                animation.AddSprite("cursor1").ChildIndexes.Add(1);
                animation.AddSprite("cursor1").RepeatCount = new Point(1, 0);
                animation.Flip();

                Animation copy = new Animation();
                copy.Initialize(animation);
                copy.LoadContent();

                Assert.Equal("walk", copy.ToString());
                Assert.True(copy.Flipped);
                Assert.Same(copy.Sprites[1], copy.Sprite.Children[0]);
                Assert.Equal(32, copy.Sprites[1].Width);
                Assert.Equal(0f, copy.Sprite.Rotation);

                RigidBody owner = new RigidBody();
                owner.Initialize();
                owner.Scale = new Vector3(2, 3, 1);
                owner.Rotation = new Vector3(0, 0, 1.5f);
                // The owner's scale and rotation pass to the sprites: 32 times 2 gives 64 wide, 16
                // times 3 gives 48 high, and the z rotation of 1.5 becomes the sprite rotation.
                copy.Owner = owner;
                Assert.Equal(64, copy.Sprites[1].Width);
                Assert.Equal(48, copy.Sprites[1].Height);
                Assert.Equal(1.5f, copy.Sprite.Rotation);

                copy.SetEffects(SpriteEffects.FlipVertically);
                Assert.All(copy.Sprites, s => Assert.Equal(SpriteEffects.FlipVertically, s.Effects));
            });
        }

        [Fact]
        public void RigidBodySpriteRunsItsStrategiesAndBounds()
        {
            this.fixture.Invoke(() =>
            {
                RigidBodyManager manager = new RigidBodyManager();
                manager.Initialize();
                RigidBodySprite left = NewSprite("Telvetro.Engine.Physics.DefaultRigidBodyCollisionStrategy");
                RigidBodySprite right = NewSprite("Telvetro.Engine.Physics.DefaultRigidBodyCollisionStrategy");
                foreach (RigidBodySprite sprite in new[] { left, right })
                {
                    sprite.Body.BoundSphere.Radius = 8;
                    // A cap of 10 keeps right's speed of 5 under the limit.
                    sprite.Body.MaxVelocity = new Vector3(10);
                    manager.AddBody(sprite.Body);
                }
                left.Body.Position = new Vector3(100, 50, 0);
                right.Body.Position = new Vector3(120, 50, 0);
                right.Body.Velocity = new Vector3(-5, 0, 0);

                // Centred on the position with radius 8: 100 minus 8 gives 92, 50 minus 8 gives
                // 42, and the side is 2 times 8 plus 1, so 17.
                Assert.Equal(new Rectangle(92, 42, 17, 17), left.BoundRect);
                manager.Update();
                left.Update();

                // Right started 20 from left, with two radii of 8, closing at 5; the collision is
                // expected to turn its -5 into 5.
                Assert.Equal(new Vector3(5, 0, 0), right.Body.Velocity);
                Assert.Same(left.Body, KeepBodyBehaviour.Body);

                left.Body.Scale = new Vector3(2, 2, 1);
                // Scale 2 doubles the radius to 16: 100 minus 16 gives 84, and 2 times 16 plus 1
                // gives 33.
                Assert.Equal(new Rectangle(84, 34, 33, 33), left.BoundRect);
                left.Flip();
                Assert.True(left.Animation.Flipped);
            });
        }

        [Fact]
        public void NoStrategyNameGivesNoStrategy()
        {
            this.fixture.Invoke(() =>
            {
                RigidBodySprite sprite = NewSprite("");
                // With no strategy name the body has no collision strategy, and Update still has
                // to run.
                Assert.Null(sprite.Body.CollisionStrategy);
                sprite.Update();
            });
        }
    }
}
