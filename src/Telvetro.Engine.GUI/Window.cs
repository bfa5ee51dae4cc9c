/*
 * Defines the base GUI element, a rectangle with colours, an optional texture, handler slots and a
 * list of child windows that the window manager walks for hit testing and drawing. Position is
 * relative to the parent window, and the manager passes the resolved screen rectangle into Draw.
 * Subclasses override Draw to paint content on top of the background and border the manager draws
 * first. Every colour goes through GetColor, so opacity is the product of this window's Alpha, the
 * caller's alpha and the colour's own alpha.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;

using Telvetro.Engine.Core;
using Telvetro.Engine.Extensions;
using Telvetro.Engine.Integration;
using Telvetro.Engine.Services;

namespace Telvetro.Engine.GUI
{
    /// <summary>
    /// Passed to every handler; MousePosition is the cursor measured from the hovered window's
    /// top-left corner on screen, not from the screen origin.
    /// </summary>
    public struct WindowEventArgs
    {
        public WindowManager WindowManager;
        public Window Window;
        public Point MousePosition;

        public WindowEventArgs(WindowManager windowManager, Window window, Point mousePosition)
        {
            this.WindowManager = windowManager;
            this.Window = window;
            this.MousePosition = mousePosition;
        }
    }

    public class Window : IWindow
    {
        public delegate void WindowHandler(object Sender, WindowEventArgs args);
        public Texture2D Texture;
        private List<Window> windows;
        /// <summary>
        /// Opacity factor for this window alone, combined in GetColor with the alpha the caller
        /// passes in.
        /// </summary>
        public float Alpha;

        public Color ForeColor;
        public Color BackColor;
        public Color BackHoverColor;
        public Color BackClickColor;
        public Color BackDisabledColor;
        public Color BorderColor;
        public int BorderThickness;
        public float TextScale;
        public bool IsDragable;

        public String Name;

        /// <summary>
        /// The manager calls a handler only when it is set; click handlers also require IsEnabled,
        /// while hover handlers run even on a disabled window.
        /// </summary>
        public WindowHandler OnClickHandler              { get; set; }
        public WindowHandler OnClickDownHandler          { get; set; }
        public WindowHandler OnRightClickHandler         { get; set; }
        public WindowHandler OnRightDownClickHandler     { get; set; }
        public WindowHandler OnHoverStartHandler         { get; set; }
        public WindowHandler OnHoverHandler              { get; set; }
        public WindowHandler OnHoverEndHandler           { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsVisible { get; set; }
        public Point Position { get; set; }
        public Point Size { get; set; }

        /// <summary>
        /// Built from the parent-relative Position, so for a child window this is not a screen
        /// rectangle; DrawWindow replaces X and Y with the accumulated screen position.
        /// </summary>
        public Rectangle Bound
        {
            get { return new Rectangle( Position.X, Position.Y, Size.X, Size.Y ); }
        }

        public Window() : this(null, 0, 0, 10, 10)
        {
        }

        public Window(string name, int x, int y, int width, int height)
        {
            this.Name = name;
            this.IsEnabled = true;
            this.IsVisible = true;
            this.Alpha = 0.9f;
            this.TextScale = 1.0f;

            this.Texture = null;

            this.ForeColor       = Color.White;
            this.BackColor       = new Color(192, 192, 192);
            this.BackHoverColor  = new Color(224, 224, 224);
            this.BackClickColor  = new Color(255, 255, 255);
            this.BackDisabledColor = new Color(50, 50, 50);
            this.BorderColor     = Color.White;
            this.BorderThickness = 0;

            this.Position = new Point( x, y );
            this.Size = new Point( width, height );
        }

        /// <summary>
        /// When the name passes IsNotEmpty, the texture is loaded through the shared content
        /// manager and Size is replaced by its pixel dimensions, overriding the size given to the
        /// constructor; otherwise nothing changes.
        /// </summary>
        public void LoadContent(string texAssetName)
        {
            if(texAssetName.IsNotEmpty())
            { 
                Texture = CoreGlobals.Content.Load<Texture2D>(texAssetName);
                Size = new Point(Texture.Width, Texture.Height);
            }
        }

        /// <summary>
        /// BackDisabledColor is left as it is.
        /// </summary>
        public void SetAllBackColors(Color color)
        {
            this.BackColor = this.BackHoverColor = this.BackClickColor = color;
        }

        /// <summary>
        /// Created on first access, so a window is only given a list once something reads or adds
        /// children.
        /// </summary>
        public List<Window> Windows
        {
            get { return windows ?? (windows = new List<Window>()); }
        }

        public virtual void Draw(SpriteBatch spriteBatch, SpriteFont spriteFont, Rectangle bound, float alpha)
        {
        }

        public void DrawBorder(SpriteBatch spriteBatch, Rectangle bound, float alpha)
        {
            spriteBatch.DrawBox(CoreGlobals.BlankTexture, bound, BorderThickness, GetColor(BorderColor, alpha));
        }

        /// <summary>
        /// Only the alpha byte changes; for example A=255 with Alpha 0.9 and alpha 1 gives 0.9 ×
        /// 255 = 229.5, which the byte cast truncates to 229.
        /// </summary>
        public Color GetColor(Color color, float alpha)
        {
            Color c = color;
            c.A = (byte)(((c.A / 255.0f) * Alpha * alpha) * 255);
            return c;
        }

    }
}
