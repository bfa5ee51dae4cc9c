/*
 * Describes one drawable frame: its texture, source rectangle, offset, origin, tint, layer depth,
 * tiling, and the timing Animation uses to pace frames. Initialize either resets a sprite to
 * defaults or copies another one, and LoadContent loads the texture through the shared content
 * manager. Child sprites are serialized only as ChildIndexes into the owning animation's sprite
 * list; InitializeChildrenFromIndexes turns them back into references. Rotation and Scale come
 * from the owner, and Width and Height combine scale with texture size and repeat count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Telvetro.Engine.Integration;

namespace Telvetro.Engine.Graphics2D
{
    public class Sprite : IRecycled, IHasInitialization, IHasContent
    {
        public string TextureName;
        public Vector3 PositionOffset;
        public Vector2 Origin;
        public Color Color;
        public Rectangle? SrcRect;
        public float LayerDepth;
        /// <summary>
        /// Extra copies along each axis; 0 means the sprite is drawn once, so the size is
        /// multiplied by RepeatCount + 1.
        /// </summary>
        public Point RepeatCount;
        public bool RepeatMirror;
        public SpriteEffects Effects;
        /// <summary>
        /// Base frame duration read by Animation.Update; a value of 0 holds the animation on this
        /// frame.
        /// </summary>
        public float AnimationTimeBase;
        public float AnimationTimeRandomness;

        /// <summary>
        /// Positions of child sprites in the owning animation's Sprites list; this is the
        /// serialized form of Children.
        /// </summary>
        [ContentSerializer]
        public List<int> ChildIndexes;

        [ContentSerializerIgnore]
        public Texture2D Texture;
        /// <summary>
        /// Rebuilt from ChildIndexes by InitializeChildrenFromIndexes.
        /// </summary>
        [ContentSerializerIgnore]
        public List<Sprite> Children;

        [ContentSerializerIgnore]
        public ISpriteOwner Owner;
        bool isRecyclable;

        /// <summary>
        /// Falls back to no rotation and unit scale when there is no owner.
        /// </summary>
        [ContentSerializerIgnore]
        public float Rotation { get { return this.Owner != null ? this.Owner.Rotation : 0; } }
        [ContentSerializerIgnore]
        public Vector2 Scale { get { return this.Owner != null ? this.Owner.Scale : Vector2.One; } }

        /// <summary>
        /// Resets every serialized setting to defaults: white tint, no source rectangle, layer
        /// depth 1, no repeat, and zero timing.
        /// </summary>
        public void Initialize()
        {
            this.TextureName = null;
            this.PositionOffset = Vector3.Zero;
            this.Origin = Vector2.Zero;
            this.Color = Color.White;
            this.SrcRect = null;
            this.LayerDepth = 1.0f;
            this.RepeatCount.X = this.RepeatCount.Y = 0;
            this.RepeatMirror = false;
            this.Effects = SpriteEffects.None;
            this.AnimationTimeBase = 0;
            this.AnimationTimeRandomness = 0;
            this.Texture = null;
            this.ChildIndexes = new List<int>();
        }

        public void Initialize(Sprite from)
        {
            this.TextureName = from.TextureName;
            this.PositionOffset = from.PositionOffset;
            this.Origin = from.Origin;
            this.Color = from.Color;
            this.SrcRect = from.SrcRect;
            this.LayerDepth = from.LayerDepth;
            this.RepeatCount = from.RepeatCount;
            this.RepeatMirror = from.RepeatMirror;
            this.Effects = from.Effects;
            this.AnimationTimeBase = from.AnimationTimeBase;
            this.AnimationTimeRandomness = from.AnimationTimeRandomness;
            // The texture is copied by reference, so the copy can draw without loading again.
            // Children is not copied and is rebuilt later from the copied indexes.
            this.Texture = from.Texture;

            // Copied into a new list so that later edits to one sprite's child indexes do not
            // affect the other sprite.
            this.ChildIndexes = new List<int>(from.ChildIndexes.ToArray());
        }

        public void LoadContent()
        {
            // A null or empty name skips loading and keeps any existing Texture.
            if (this.TextureName != null && this.TextureName.Length > 0)
            {
                this.Texture = CoreGlobals.Content.Load<Texture2D>(this.TextureName);
            }
        }

        public void UnloadContent() { }

        public void InitializeChildrenFromIndexes(Sprite[] siblings)
        {
            if (this.ChildIndexes != null)
            {
                this.Children = new List<Sprite>(this.ChildIndexes.Count);
                foreach (int childIdx in this.ChildIndexes)
                {
                    // Each index must lie within siblings, or the array access throws.
                    this.Children.Add(siblings[childIdx]);
                }
            }
        }

        public bool IsRecyclable { get => isRecyclable; set => isRecyclable = value; }

        public int Width
        {
            get
            {
                // Source rectangle width, or full texture width, times owner scale times
                // RepeatCount.X + 1, truncated to int; for example, width 32, scale 1.5 and
                // RepeatCount.X of 2 give 144. Without a texture the result is 0.
                return this.Texture != null ? (int)((this.SrcRect.HasValue ? this.SrcRect.Value.Width : this.Texture.Width) * this.Scale.X * (this.RepeatCount.X + 1)) : 0;
            }
        }
        public int Height
        {
            get
            {
                // Same rule as Width on the vertical axis.
                return this.Texture != null ? (int)((this.SrcRect.HasValue ? this.SrcRect.Value.Height : this.Texture.Height) * this.Scale.Y * (this.RepeatCount.Y + 1)) : 0;
            }
        }

        public void AddChildSprite(Sprite child, int index)
        {
            // Both lists are recreated together so that their entries stay paired by position.
            if (this.Children == null || this.ChildIndexes == null)
            {
                this.Children = new List<Sprite>();
                this.ChildIndexes = new List<int>();
            }
            this.ChildIndexes.Add(index);
            this.Children.Add(child);
        }

        #region Serializer wrappers
        [ContentSerializerIgnore]
        public string zpg_TextureName { get { return this.TextureName; } set { this.TextureName = value; } }
        [ContentSerializerIgnore]
        public Vector3 zpg_PositionOffset { get { return this.PositionOffset; } set { this.PositionOffset = value; } }
        [ContentSerializerIgnore]
        public Vector2 zpg_Origin { get { return this.Origin; } set { this.Origin = value; } }
        [ContentSerializerIgnore]
        public Color zpg_Color { get { return this.Color; } set { this.Color = value; } }
        /// <summary>
        /// An all-zero rectangle maps to a null SrcRect, and null reads back as all zeros, so a
        /// missing source rectangle survives a save and reload.
        /// </summary>
        [ContentSerializerIgnore]
        public Rectangle zpg_SrcRect { get { return this.SrcRect.HasValue ? this.SrcRect.Value : new Rectangle(0, 0, 0, 0); } set { this.SrcRect = (value.X == 0 && value.Y == 0 && value.Width == 0 && value.Height == 0) ? null : new Rectangle?(value); } }
        [ContentSerializerIgnore]
        public float zpg_LayerDepth { get { return this.LayerDepth; } set { this.LayerDepth = value; } }
        [ContentSerializerIgnore]
        public Point zpg_RepeatCount { get { return this.RepeatCount; } set { this.RepeatCount = value; } }
        [ContentSerializerIgnore]
        public bool zpg_RepeatMirror { get { return this.RepeatMirror; } set { this.RepeatMirror = value; } }
        [ContentSerializerIgnore]
        public SpriteEffects zpg_Effects { get { return this.Effects; } set { this.Effects = value; } }
        [ContentSerializerIgnore]
        public float zpg_AnimationTimeBase { get { return this.AnimationTimeBase; } set { this.AnimationTimeBase = value; } }
        [ContentSerializerIgnore]
        public float zpg_AnimationTimeRandomness { get { return this.AnimationTimeRandomness; } set { this.AnimationTimeRandomness = value; } }
        [ContentSerializerIgnore]
        public List<int> zpg_ChildIndexes { get { return this.ChildIndexes; } set { this.ChildIndexes = value; } }
        #endregion
    }
}
