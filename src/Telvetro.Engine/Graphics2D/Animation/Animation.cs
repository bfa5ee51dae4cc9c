/*
 * Holds an ordered list of sprites as the frames of one animation and cycles through them on a
 * timer. Name and Sprites are content-serialized, and the zpg_ properties wrap them. Once Sprites
 * is filled, LoadContent loads each texture and resolves each sprite's child indexes against this
 * list. Update then advances the current frame using that frame's own timing, and the Sprite
 * property returns the frame to draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Telvetro.Engine.Integration;

namespace Telvetro.Engine.Graphics2D
{
    public class Animation : IHasInitialization, IHasContent
    {
        [ContentSerializer]
        public string Name;
        [ContentSerializer]
        public List<Sprite> Sprites;

        [ContentSerializerIgnore]
        public bool Flipped;

        /// <summary>
        /// Kept so that sprites added later by texture name get the same owner as the ones already
        /// in the list.
        /// </summary>
        ISpriteOwner owner;
        /// <summary>
        /// Index into Sprites of the frame returned by Sprite; it wraps to 0 after the last frame.
        /// </summary>
        int currentSpriteIndex;
        /// <summary>
        /// Time left before the next frame switch; because it starts at 0, the first Update with a
        /// positive AnimationTimeBase switches frames at once.
        /// </summary>
        double animationSwitchTimer = 0;

        #region Serializer wrappers
        [ContentSerializerIgnore]
        public string zpg_Name { get { return this.Name; } set { this.Name = value; } }
        [ContentSerializerIgnore]
        public List<Sprite> zpg_Sprites { get { return this.Sprites; } set { this.Sprites = value; } }
        [ContentSerializerIgnore]
        public string zpg_Sprite0Tex { get { return this.Sprite != null ? this.Sprite.TextureName : null; } }
        #endregion

        public virtual void Initialize()
        {
            this.currentSpriteIndex = 0;
            this.Sprites = new List<Sprite>();
        }

        /// <summary>
        /// Copies each sprite into a new Sprite object, so the two animations hold separate sprites
        /// that still share textures by reference, and playback restarts at frame 0.
        /// </summary>
        public virtual void Initialize(Animation from)
        {
            this.Name = from.Name;
            this.Flipped = from.Flipped;
            this.Sprites = new List<Sprite>(from.Sprites.Count);
            foreach (Sprite sprite in from.Sprites)
            {
                this.AddSprite(sprite);
            }
            this.currentSpriteIndex = 0;
        }
        public virtual void LoadContent()
        {
            // The snapshot gives InitializeChildrenFromIndexes a sibling array, so child indexes
            // refer to positions in this animation's Sprites.
            Sprite[] siblings = this.Sprites.ToArray();
            foreach (Sprite sprite in this.Sprites)
            {
                sprite.LoadContent();
                sprite.InitializeChildrenFromIndexes(siblings);
            }
        }
        public virtual void UnloadContent() { }

        public void AddSprite(Sprite from)
        {
            Sprite sprite = new Sprite();
            sprite.Initialize(from);
            this.Sprites.Add(sprite);
        }
        public Sprite AddSprite(string textureName)
        {
            return this.AddSprite(textureName, true);
        }
        public Sprite AddSprite(string textureName, bool loadContent)
        {
            Sprite sprite = new Sprite();
            // A new frame takes every setting from the first frame as a template, then gets its
            // own texture name and the animation's owner.
            if (this.Sprites.Count > 0)
            {
                sprite.Initialize(this.Sprites[0]);
            }
            else
            {
                sprite.Initialize();
            }
            sprite.TextureName = textureName;
            sprite.Owner = this.Owner;
            this.Sprites.Add(sprite);

            if (loadContent)
            {
                sprite.LoadContent();
                // Centres the origin using Width and Height, which include owner scale and repeat
                // count; for example, a 64x32 texture at scale 1 with no repeats gives origin (32,
                // 16). When loadContent is false, the origin copied from the template or zero is
                // kept.
                sprite.Origin.X = sprite.Width * 0.5f;
                sprite.Origin.Y = sprite.Height * 0.5f;
            }
            return sprite;
        }
        public void AddChildSprite(Sprite parent, Sprite child)
        {
            // The child must already be in Sprites, and its position is stored as the index so
            // LoadContent can relink it; children not in the list are ignored.
            int childIndex = this.Sprites.IndexOf(child);
            if (childIndex >= 0)
            {
                parent.AddChildSprite(child, childIndex);
            }
        }

        /// <summary>
        /// Returns the current frame; it throws while Sprites is empty, so at least one sprite is
        /// needed before Update or drawing.
        /// </summary>
        [ContentSerializerIgnore]
        public Sprite Sprite { get { return this.Sprites[this.currentSpriteIndex]; } }
        [ContentSerializerIgnore]
        public ISpriteOwner Owner
        {
            get { return this.owner; }
            set
            {
                this.owner = value;
                foreach (var sprite in this.Sprites) sprite.Owner = this.owner;
            }
        }

        public virtual void Update()
        {
            // A frame whose base time is zero holds the animation on that frame.
            if (this.Sprite.AnimationTimeBase > 0)
            {
                animationSwitchTimer -= Services.ElapsedTime;
                if (animationSwitchTimer <= 0)
                {
                    if (++currentSpriteIndex >= this.Sprites.Count) currentSpriteIndex = 0;
                    // The delay uses the new frame's timing: AnimationTimeBase plus a random share
                    // of AnimationTimeRandomness. For example, base 0.2, randomness 0.1 and a
                    // random value of 0.5 give 0.25.
                    animationSwitchTimer = (CoreGlobals.Random.NextDouble() * this.Sprite.AnimationTimeRandomness) + this.Sprite.AnimationTimeBase;
                }
            }
        }

        public void Flip()
        {
            this.Flipped = !this.Flipped;
        }

        /// <summary>
        /// Sets the same effects on every frame, and Flipped is left as it is.
        /// </summary>
        public void SetEffects(SpriteEffects effects)
        {
            foreach (Sprite sprite in this.Sprites)
            {
                sprite.Effects = effects;
            }
        }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
