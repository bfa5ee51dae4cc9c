/*
 * Holds engine-wide statics: the content manager, graphics device, a shared random generator, a
 * sprite-call counter and a 1×1 white texture. Initialize must run after the game's graphics
 * device exists; until then Content, GraphicsDevice and BlankTexture are null.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Telvetro.Engine
{
    public class FrameRateCounter
    {
        /// <summary>
        /// The cursor test expects one more call after one cursor draw.
        /// </summary>
        public int SpriteCalls;
    }

    public static class CoreGlobals
    {
        public static ContentManager Content;
        public static GraphicsDevice GraphicsDevice;
        public static Texture2D BlankTexture;
        public static Random Random = new Random();
        public static FrameRateCounter FrameRateCounter = new FrameRateCounter();

        /// <summary>
        /// fills the globals from the game, once its graphics device is created
        /// </summary>
        public static void Initialize(Game game)
        {
            Content = game.Content;
            GraphicsDevice = game.GraphicsDevice;
            // Tinting a white pixel yields exactly the tint colour, so one stretched draw fills
            // any rectangle.
            BlankTexture = new Texture2D(GraphicsDevice, 1, 1);
            BlankTexture.SetData(new[] { Color.White });
        }
    }
}
