/*
 * Keeps the top-level windows, routes one player's mouse input to them and draws the whole tree.
 * HandleInput hit-tests the tree for the last visible window under the cursor, fires hover end and
 * start when that changes, then turns left and right button changes between the previous and
 * current mouse states into handler calls. Pressing on a draggable window switches to drag mode,
 * where each later call moves that window by the mouse delta until the left button is released.
 * Draw reads the hover and button state left by the latest input pass to pick background colours,
 * and it needs the sprite batch and font that LoadContent creates.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Telvetro.Engine.Core;
using Telvetro.Engine.Extensions;
using Telvetro.Engine.Services;

namespace Telvetro.Engine.GUI
{
    public class WindowManager
    {
        private List<Window> windows = new List<Window>();

        public float Alpha;
        public bool IsEnabled { get; set; }
        public List<Window> Windows { get { return windows; } }

        private SpriteBatch spriteBatch;
        private SpriteFont spriteFont;
        private Texture2D blankTexture;

        /// <summary>
        /// While set, hit testing is skipped and windowHovered stays fixed as the window being
        /// moved.
        /// </summary>
        private bool isDragging;

        /// <summary>
        /// Latest hit-test result; windowHoveredPosition holds its screen top-left, used to make
        /// mouse coordinates window-relative.
        /// </summary>
        private Window windowHovered = null;
        private Point windowHoveredPosition;
        /// <summary>
        /// Only refreshed while a window is hovered and no drag is running, so during a drag the
        /// dragged window keeps showing its click colour.
        /// </summary>
        private bool leftMouseButtonPressed = false;

        public WindowManager()
        {
            this.IsEnabled = true;
            this.Alpha = 1.0f;
        }

        /// <summary>
        /// Must run after CoreGlobals has its graphics device and content manager.
        /// </summary>
        public void LoadContent()
        {
            this.spriteBatch = new SpriteBatch(CoreGlobals.GraphicsDevice);
            this.spriteFont = CoreGlobals.Content.Load<SpriteFont>(Services.Services.FontPath + @"GuiFont");
            this.blankTexture = CoreGlobals.BlankTexture;
        }

        public void AddWindow(Window window)
        {
            AddWindow(null, window, null);
        }

        public void AddWindow(Window window, string texAssetName)
        {
            AddWindow(null, window, texAssetName);
        }

        /// <summary>
        /// A null parent puts the window at the top level. The texture is loaded after the window
        /// is added, so a named texture resizes it to the texture's pixel size.
        /// </summary>
        public void AddWindow(Window parent, Window window, string texAssetName)
        {
            if(parent!=null)
                parent.Windows.Add(window);
            else
                windows.Add(window);

            window.LoadContent(texAssetName);
        }

        public void Update()
        {
        }

        /// <summary>
        /// Without a controlling player nothing is tested and false is returned; the player's index
        /// selects the entry read from the input's mouse state arrays. True means the GUI took the
        /// input.
        /// </summary>
        public bool HandleInput(InputState input, PlayerIndex? ControllingPlayer)
        {
            if(ControllingPlayer!=null)
                if(CheckForMouseHover(input, (int)ControllingPlayer.Value))
                    return true;

            return false;
        }

        private bool CheckForMouseHover(InputState input, int playerIndex)
        {
            bool capturedInput = false;
            if(!isDragging)
            { 
                MouseState mouseState = input.CurrentMouseStates[playerIndex];

                // The previous hover is saved so a change can be detected after windowHovered is
                // cleared and refilled below.
                Window lastWindowHovered = windowHovered;
                Point lastWindowHoveredPosition = windowHoveredPosition;
                windowHovered = null;

                // Later matches overwrite earlier ones, so the last overlapping window in list
                // order wins, and a hit child beats its parent, matching the order windows are
                // drawn in.
                foreach (Window window in Windows )
                    CheckForMouseHover(window, input, playerIndex, mouseState, Point.Zero);

                // Hover end fires before hover start; either one counts as captured input only
                // when a handler is actually called.
                if (windowHovered != lastWindowHovered)
                {
                    if (lastWindowHovered != null && lastWindowHovered.OnHoverEndHandler != null)
                    { 
                        Point mousePosition = new Point(mouseState.X - lastWindowHoveredPosition.X, mouseState.Y - lastWindowHoveredPosition.Y);
                        lastWindowHovered.OnHoverEndHandler(this, new WindowEventArgs(this, lastWindowHovered, mousePosition));
                        capturedInput = true;
                    }

                    if (windowHovered != null && windowHovered.OnHoverStartHandler != null)
                    {
                        Point mousePosition = new Point(mouseState.X - windowHoveredPosition.X, mouseState.Y - windowHoveredPosition.Y);
                        windowHovered.OnHoverStartHandler(this, new WindowEventArgs(this, windowHovered, mousePosition));
                        capturedInput = true;
                    }
                }
                // HandleWindowHovered returns true on every path, so being over any visible window
                // captures the input.
                if (windowHovered != null)
                {
                    if (HandleWindowHovered(input, playerIndex))
                        capturedInput = true;
                }
            }
            else
            { 
                // The hover test is skipped here, so the dragged window keeps following the mouse
                // even if the cursor leaves it.
                DragWindow(input, playerIndex);
                capturedInput = true;
            }
            return capturedInput;
        }

        /// <summary>
        /// Moves the window by the mouse delta, e.g. from (100,50) to (104,47) shifts it by (4,-3);
        /// the move happens before the release check, so the frame of release still moves it.
        /// </summary>
        private void DragWindow(InputState input, int playerIndex)
        {
            int dmx = input.CurrentMouseStates[playerIndex].X - input.LastMouseStates[playerIndex].X;
            int dmy = input.CurrentMouseStates[playerIndex].Y - input.LastMouseStates[playerIndex].Y;
            windowHovered.Position = new Point(windowHovered.Position.X + dmx, windowHovered.Position.Y + dmy);

            if (input.CurrentMouseStates[playerIndex].LeftButton == ButtonState.Released)
            { 
                isDragging = false;
            }
        }

        /// <summary>
        /// Edges are inclusive, so a window 10 wide at X=0 is hit for X from 0 through 10. Children
        /// are only tested inside a hit, visible parent, so a child outside its parent's rectangle
        /// cannot be hovered; IsEnabled plays no part here.
        /// </summary>
        private void CheckForMouseHover(Window window, InputState input, int playerIndex, MouseState mouseState, Point parentPosition)
        {
            Point position = parentPosition;
            position.X += window.Position.X;
            position.Y += window.Position.Y;

            if (window.IsVisible && mouseState.X >= position.X && mouseState.X <= position.X + window.Size.X && mouseState.Y >= position.Y && mouseState.Y <= position.Y + window.Size.Y)
            {
                windowHovered = window;
                windowHoveredPosition = position;

                foreach (Window w in window.Windows) 
                    CheckForMouseHover(w, input, playerIndex, mouseState, position);
            }
        }

        /// <summary>
        /// A left release, pressed before and not now, fires the click, even when the press began
        /// over another window, since only the two frames' button states are compared. Holding the
        /// button fires click-down every frame and, on the first pressed frame over a draggable
        /// window, starts drag mode. Right-click is only looked at when the left button is neither
        /// held nor just released.
        /// </summary>
        private bool HandleWindowHovered(InputState input, int playerIndex)
        {
            MouseState mouseState = input.CurrentMouseStates[playerIndex];
            Point mousePosition = new Point(mouseState.X - windowHoveredPosition.X, mouseState.Y - windowHoveredPosition.Y);
            WindowEventArgs args = new WindowEventArgs(this, windowHovered, mousePosition);

            if (windowHovered.OnHoverHandler != null)
            {
                windowHovered.OnHoverHandler(this, args);
            }

            leftMouseButtonPressed =
                input.CurrentMouseStates[playerIndex].LeftButton == ButtonState.Pressed;

            bool lastLeftMouseButtonPressed = 
                input.LastMouseStates[playerIndex].LeftButton == ButtonState.Pressed;

            if (leftMouseButtonPressed == false && lastLeftMouseButtonPressed == true)
            {
                if (windowHovered.IsEnabled && windowHovered.OnClickHandler != null)
                {
                    windowHovered.OnClickHandler(this, args);
                }
                return true;
            }
            if (leftMouseButtonPressed == true)
            {
                if (lastLeftMouseButtonPressed == false && windowHovered.IsDragable == true) 
                    isDragging = true;

                if (windowHovered.IsEnabled && windowHovered.OnClickDownHandler != null)
                { 
                    windowHovered.OnClickDownHandler(this, args);
                }
                return true;
            }

            bool rightMouseButtonPressed =
                input.CurrentMouseStates[playerIndex].RightButton == ButtonState.Pressed;

            bool lastRightMouseButtonPressed =
                input.LastMouseStates[playerIndex].RightButton == ButtonState.Pressed;

            if (rightMouseButtonPressed == false && lastRightMouseButtonPressed == true)
            {
                if (windowHovered.IsEnabled && windowHovered.OnRightClickHandler != null)
                { 
                    windowHovered.OnRightClickHandler(this, args);
                }
                return true;
            }

            return true;
        }

        /// <summary>
        /// Windows are drawn in list order in one Begin/End pair, so later windows and children
        /// paint over earlier ones; a hidden window hides its whole subtree.
        /// </summary>
        public void Draw()
        {
            Point parentPosition = Point.Zero;
            this.spriteBatch.Begin();

            foreach (Window window in windows)
                if (window.IsVisible)
                    DrawWindow(window, parentPosition);

            this.spriteBatch.End();
            CoreGlobals.FrameRateCounter.SpriteCalls++;
        }

        /// <summary>
        /// parentPosition is a value copy, so the offset added here reaches only this window's
        /// descendants, not its siblings. Hover and click colours apply only when the window is
        /// enabled.
        /// </summary>
        private void DrawWindow(Window window, Point parentPosition)
        {
            parentPosition.X += window.Position.X;
            parentPosition.Y += window.Position.Y;
            Rectangle screenBound = window.Bound;
            screenBound.X = parentPosition.X;
            screenBound.Y = parentPosition.Y;
            Color backColor = window.IsEnabled ? window.BackColor: window.BackDisabledColor;

            if (windowHovered == window && window.IsEnabled)
            { 
                if (leftMouseButtonPressed) 
                    backColor = window.BackClickColor;
                else 
                    backColor = window.BackHoverColor;
            }

            // Without a texture the shared blank texture is stretched over the bound and tinted
            // with the background colour; background, border, content and then children are drawn
            // in that order.
            this.spriteBatch.Draw(window.Texture!=null?window.Texture:blankTexture, screenBound, window.GetColor(backColor, Alpha));
            window.DrawBorder(this.spriteBatch, screenBound, Alpha);
            window.Draw(this.spriteBatch, this.spriteFont, screenBound, Alpha);

            foreach (Window subWindow in window.Windows)
                if (subWindow.IsVisible)
                    DrawWindow(subWindow, parentPosition);
        }

        /// <summary>
        /// Gives the same result as object's default hash.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
