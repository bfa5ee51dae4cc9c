/*
 * Tests the Cursor component and Camera2D: where the cursor starts and draws, the device state it
 * leaves, the ray it builds from the mouse through given matrices, and the camera's position
 * event. RenderTargets.Draw renders into an off-screen target and returns its pixels for the
 * asserts.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Telvetro.Engine;
using Telvetro.Engine.Components;
using Telvetro.Engine.Integration;
using Xunit;

namespace Telvetro.Tests
{
    [Collection("Game")]
    public class ComponentTests
    {
        private readonly GameFixture fixture;

        public ComponentTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void CursorStartsAtTheCentreAndDrawsThere()
        {
            // Graphics work has to run on the fixture's thread, which owns the GL context; Invoke
            // blocks until it is done and rethrows any assertion failure here.
            this.fixture.Invoke(() =>
            {
                Game game = this.fixture.Game;
                Cursor cursor = new Cursor(game);
                // The finally block removes the cursor, so the shared game carries it into no
                // other test.
                game.Components.Add(cursor);
                try
                {
                    // (160,120) is the centre of the fixture's 320×240 back buffer.
                    Assert.Equal(new Vector2(160, 120), cursor.Position);
                    Assert.False(cursor.IsOffScreen);

                    Services.ElapsedTime = 0.5f;
                    cursor.Update(new GameTime());
                    Assert.False(cursor.HasMoved); // no game pad here

                    int spriteCalls = CoreGlobals.FrameRateCounter.SpriteCalls;
                    Color[] pixels = RenderTargets.Draw(game.GraphicsDevice, 320, 240, () => cursor.Draw(new GameTime()));
                    // A pixel's index is y·320+x. White is expected at the centre and at
                    // (152,112), eight pixels up and left, but black at (151,111), just outside
                    // the drawn area.
                    Assert.Equal(Color.White, pixels[120 * 320 + 160]);
                    Assert.Equal(Color.White, pixels[112 * 320 + 152]);
                    Assert.Equal(Color.Black, pixels[111 * 320 + 151]);
                    Assert.Equal(spriteCalls + 1, CoreGlobals.FrameRateCounter.SpriteCalls);
                    Assert.Same(BlendState.Opaque, game.GraphicsDevice.BlendState);

                    Mouse.SetPosition(100, 50);
                    // This orthographic matrix maps 0..320 by 0..240 with y downward one to one,
                    // so the ray should start at the mouse point (100,50) and point along -Z.
                    Ray ray = Cursor.CalculateCursorRay(Matrix.CreateOrthographicOffCenter(0, 320, 240, 0, 0, 1), Matrix.Identity);
                    Assert.Equal(100, ray.Position.X, 3);
                    Assert.Equal(50, ray.Position.Y, 3);
                    Assert.Equal(-Vector3.UnitZ, ray.Direction);
                }
                finally
                {
                    game.Components.Remove(cursor);
                }
            });
        }

        [Fact]
        public void CameraTellsEachPositionChange()
        {
            Camera2D camera = new Camera2D();
            Vector3 told = Vector3.Zero;
            // Subscribing before Initialize also catches the starting position that Initialize
            // sets.
            camera.CameraPositionChanged += position => told = position;
            camera.Initialize();

            Assert.Equal(new Vector3(0, 0.13f, 0), told);
            Assert.Equal(new Vector3(4), camera.Velocity);

            camera.Position = new Vector3(5, 6, 7);
            Assert.Equal(new Vector3(5, 6, 7), told);
            Assert.Equal(told, camera.Position);
        }
    }

    public static class RenderTargets
    {
        /// <summary>
        /// runs draw into a black render target and gives its pixels back
        /// </summary>
        public static Color[] Draw(GraphicsDevice device, int width, int height, System.Action draw)
        {
            // Clearing to black first makes any pixel the draw leaves alone read as Color.Black;
            // the target is unbound before its data is read and disposed once copied.
            using (RenderTarget2D target = new RenderTarget2D(device, width, height))
            {
                device.SetRenderTarget(target);
                device.Clear(Color.Black);
                draw();
                device.SetRenderTarget(null);
                Color[] pixels = new Color[width * height];
                target.GetData(pixels);
                return pixels;
            }
        }
    }
}
