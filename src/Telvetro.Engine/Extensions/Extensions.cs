/*
 * Small helpers: a null-or-empty string test, a rectangle outline drawn with any texture, and a
 * reset of the graphics device's render states.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Telvetro.Engine.Extensions
{
    public static class StringExtensions
    {
        public static bool IsNotEmpty(this string value)
        {
            return !string.IsNullOrEmpty(value);
        }
    }

    public static class SpriteBatchExtensions
    {
        /// <summary>
        /// draws the border of the rectangle, thickness pixels wide inside it
        /// </summary>
        public static void DrawBox(this SpriteBatch spriteBatch, Texture2D texture, Rectangle rectangle, int thickness, Color color)
        {
            // Top and bottom bars span the full width; the side bars fill only the height between
            // them, so no corner is drawn twice. Example: an 80×80 box at (10,10) with thickness 2
            // gives 80×2 bars at y 10 and y 88, and 2×76 sides at x 10 and x 88.
            spriteBatch.Draw(texture, new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, thickness), color);
            spriteBatch.Draw(texture, new Rectangle(rectangle.X, rectangle.Bottom - thickness, rectangle.Width, thickness), color);
            spriteBatch.Draw(texture, new Rectangle(rectangle.X, rectangle.Y + thickness, thickness, rectangle.Height - 2 * thickness), color);
            spriteBatch.Draw(texture, new Rectangle(rectangle.Right - thickness, rectangle.Y + thickness, thickness, rectangle.Height - 2 * thickness), color);
        }

        /// <summary>
        /// puts the device's render states back to their defaults after a batch
        /// </summary>
        public static void ResetRenderStates(this SpriteBatch spriteBatch)
        {
            // SpriteBatch.Begin puts its own blend, depth, rasterizer and sampler states on the
            // device; setting the defaults again keeps later drawing from inheriting them. The
            // cursor test expects BlendState.Opaque after a draw.
            GraphicsDevice device = spriteBatch.GraphicsDevice;
            device.BlendState = BlendState.Opaque;
            device.DepthStencilState = DepthStencilState.Default;
            device.RasterizerState = RasterizerState.CullCounterClockwise;
            device.SamplerStates[0] = SamplerState.LinearWrap;
        }
    }
}
