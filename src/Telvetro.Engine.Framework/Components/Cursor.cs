/*
 * Draws a cursor sprite that the first gamepad's left thumbstick or D-pad moves, kept inside the
 * viewport. LoadContent places it at the viewport centre and loads its texture. Each Update stores
 * the previous position before moving, so HasMoved and IsOffScreen compare the frame's start and
 * end positions. Draw renders the texture centred on the current position. CalculateCursorRay is
 * static and separate from this state: it reads the mouse rather than this cursor and turns the
 * mouse point into a world-space picking ray.
 */
using System;
using Telvetro.Engine.Extensions;
using Telvetro.Engine.Integration;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Telvetro.Engine.Components
{
    public class Cursor : DrawableGameComponent, IHasInitialization
    {
        #region Field Region

        /// <summary>
        /// Speed of the cursor, multiplied by Services.ElapsedTime each Update.
        /// </summary>
        const float CursorSpeed = 250f;

        SpriteBatch spriteBatch;
        Texture2D cursorTexture;
        /// <summary>
        /// Used as the sprite origin in Draw, so the texture's middle sits on the position rather
        /// than its top-left corner.
        /// </summary>
        Vector2 textureCenter;

        Vector2 position;
        /// <summary>
        /// The position at the start of the latest Update, before the cursor moved.
        /// </summary>
        Vector2 lastPosition;
        #endregion

        #region Constructor Region

        public Cursor(Game game)
            : base(game)
        { }

        #endregion

        #region Load Content



        protected override void LoadContent()
        {
            Viewport viewport = GraphicsDevice.Viewport;
            position.X = viewport.X + viewport.Width / 2;
            position.Y = viewport.Y + viewport.Height / 2;
            cursorTexture = CoreGlobals.Content.Load<Texture2D>("cursor1");
            textureCenter = new Vector2(
                cursorTexture.Width / 2, cursorTexture.Height / 2);
            spriteBatch = new SpriteBatch(GraphicsDevice);

            base.LoadContent();

        }

        #endregion

        #region Properties and Methods

        public Vector2 Position
        {
            get { return position; }
        }

        public bool HasMoved
        {
            // True only when the latest Update changed the position. Once input stops, the next
            // Update makes both values equal again.
            get { return position != lastPosition; }
        }

        public static Ray CalculateCursorRay(Matrix projectionMatrix, Matrix viewMatrix)
        {
            MouseState mouseState = Mouse.GetState();

            // Depth 0 is the near plane and depth 1 the far plane. Unprojecting the same screen
            // point at both depths gives two world points on one line of sight.
            Vector3 mouseScreenPosNear =
                new Vector3(mouseState.X, mouseState.Y, 0);
            Vector3 mouseScreenPosFar =
                new Vector3(mouseState.X, mouseState.Y, 1);
            var graphicsDevice = CoreGlobals.GraphicsDevice;

            Vector3 p0 = graphicsDevice.Viewport.Unproject(mouseScreenPosNear,
                projectionMatrix, viewMatrix, Matrix.Identity);
            Vector3 p1 = graphicsDevice.Viewport.Unproject(mouseScreenPosFar,
                projectionMatrix, viewMatrix, Matrix.Identity);

            // Normalized so the ray's direction has unit length. If p0 and p1 were equal, the
            // direction would be zero and normalizing it would not give a usable vector.
            Vector3 direction = p1 - p0;
            direction.Normalize();
            return new Ray(p0, direction);
        } 

        public bool IsOffScreen
        {
            get
            {
                Viewport viewport = base.GraphicsDevice.Viewport;
                Rectangle screenRect = new Rectangle(viewport.X, viewport.Y,
                    viewport.Width, viewport.Height);
                // Tests a 1x1 rectangle at the truncated previous position against the viewport
                // rectangle.
                return !screenRect.Intersects(new Rectangle((int)lastPosition.X,
                    (int)lastPosition.Y, 1, 1));
            }
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime donotuse)
        {
            // Saved before any movement so HasMoved and IsOffScreen see this frame's starting
            // point.
            lastPosition = position;
            GamePadState gamePadState = GamePad.GetState(PlayerIndex.One);

            Vector2 direction = gamePadState.ThumbSticks.Left;
            // Thumbstick Y is positive upward while screen Y grows downward, so the sign is
            // flipped.
            direction.Y *= -1;
            // Each pressed D-pad button replaces that axis of the thumbstick value with a full -1
            // or 1.
            if (gamePadState.DPad.Up == ButtonState.Pressed) 
                direction.Y = -1;
            if (gamePadState.DPad.Down == ButtonState.Pressed) 
                direction.Y = 1;
            if (gamePadState.DPad.Left == ButtonState.Pressed) 
                direction.X = -1;
            if (gamePadState.DPad.Right == ButtonState.Pressed) 
                direction.X = 1;
            // Normalizing keeps diagonal movement at the same speed as straight movement. A zero
            // vector is skipped because it cannot be normalized.
            if (direction != Vector2.Zero)
                direction.Normalize();

            // Uses Services.ElapsedTime instead of the GameTime argument. For example, an elapsed
            // value of 0.02 moves the cursor 250 * 0.02 = 5 units along the direction.
            position += direction * CursorSpeed * Services.ElapsedTime;

            Viewport viewport = GraphicsDevice.Viewport;
            // The upper bound is X + Width inclusive, so the cursor can rest on the viewport's
            // right and bottom edges.
            position.X = MathHelper.Clamp(position.X,
                viewport.X, viewport.X + viewport.Width);
            position.Y = MathHelper.Clamp(position.Y,
                viewport.Y, viewport.Y + viewport.Height);

            base.Update(donotuse);
        }

        public override void Draw(GameTime donotuse)
        {
            this.spriteBatch.Begin();
            this.spriteBatch.Draw(this.cursorTexture, this.Position, null, Color.White, 0,
                this.textureCenter, 1, SpriteEffects.None, 0f);
            this.spriteBatch.End();

            // Counts this sprite batch in the shared frame-rate counter.
            CoreGlobals.FrameRateCounter.SpriteCalls++;
            this.spriteBatch.ResetRenderStates();
            base.Draw(donotuse);
        }

        #endregion
    }
}
