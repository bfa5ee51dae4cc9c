/*
 * Draws a list of strings as stacked lines of text inside the screen bound it is given, using the
 * inherited foreground colour and text scale. Null entries leave a half-height gap, and drawing
 * stops once the next line would start below the bound.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Telvetro.Engine.GUI
{
    public class ListBox : Window
    {
        public float ItemSpacing;
        public List<String> List;

        public ListBox(string name, int x, int y, int width, int height) : base(name,x,y,width,height)
        {
            this.List = new List<String>();
            this.ItemSpacing = 30;
        }

        public override void Draw(SpriteBatch spriteBatch, SpriteFont spriteFont, Microsoft.Xna.Framework.Rectangle bound, float alpha)
        {
            Vector2 DrawPosition = Vector2.Zero;
            DrawPosition.X = bound.X + 1;
            DrawPosition.Y = bound.Y + 1;
            Color color = GetColor(ForeColor, alpha);
            foreach (String item in List)
            {
                if (item != null)
                {
                    spriteBatch.DrawString(spriteFont, item, DrawPosition, color, 0, Vector2.Zero, TextScale, SpriteEffects.None, 0);
                    DrawPosition.Y += ItemSpacing * TextScale;
                }
                else
                {
                    DrawPosition.Y += ItemSpacing * TextScale * .5f;
                }
                // The check runs after advancing, so the last line drawn can spill past the bottom
                // edge; with spacing 30, scale 1 and a bound at Y=0 of height 100, lines are drawn
                // at 1, 31, 61 and 91, then Y=121 ends the loop.
                if (DrawPosition.Y > bound.Y + bound.Height)
                    break;
            }
        }
    }
}
