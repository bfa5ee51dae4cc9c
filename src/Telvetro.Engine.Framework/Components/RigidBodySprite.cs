/*
 * Combines a RigidBody and an Animation into one content-serializable entity, and attaches
 * collision and behaviour strategies created by reflection from type names. One of the Initialize
 * overloads builds the parts, either fresh or as copies of another sprite. LoadContent must run
 * afterwards: it sets the Owner links and creates both strategies, and Update relies on them.
 * Update advances the animation, then lets the behaviour, if any, act on the body. The zpg_
 * properties expose the fields and body members as plain get/set pairs.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using Telvetro.Engine.Graphics2D;
using Telvetro.Engine.Integration;
using Telvetro.Engine.Physics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Telvetro.Engine.Components
{
    public class RigidBodySprite : IHasRigidBody, IRecycled, IHasInitialization, IHasContent
    {
        #region Properties - Framework

        [ContentSerializer]
        public string Name;

        [ContentSerializer]
        public RigidBody Body;

        /// <summary>
        /// A full type name resolved by LoadType. When it is absent or empty, the sprite has no
        /// behaviour.
        /// </summary>
        [ContentSerializer(Optional = true)]
        public string BehaviourStrategyName;

        [ContentSerializerIgnore]
        public Animation Animation;

        [ContentSerializer(Optional = true)]
        public string AnimationName;
        #endregion

        #region Protected

        /// <summary>
        /// Created in LoadContent. It stays null when no type is found, and Update skips it in that
        /// case.
        /// </summary>
        private IRigidBodyBehaviourStrategy behaviour;

        #endregion

        #region IHasInitialization Members

        public virtual void Initialize()
        {
            Body = new RigidBody();
            Body.Initialize();
            Body.Owner = this;
            Animation = new Animation();
            Animation.Initialize();
            // A fresh sprite uses its own Name as the animation name.
            AnimationName = Name;
        }

        public virtual void Initialize(RigidBodySprite from)
        {
            Name = from.Name;
            Body = new RigidBody();
            // The new body copies from the source body instead of sharing it, then points its
            // Owner back at this sprite, not at the source.
            Body.Initialize(from.Body);
            Body.Owner = this;
            Animation = new Animation();
            Animation.Initialize(from.Animation);
            // Taken from the copied animation rather than from the source's AnimationName field.
            AnimationName = Animation.Name;
        }

        #endregion

        #region IHasContent Members

        public virtual void LoadContent()
        {
            // Owner is set here as well as in Initialize, so the link holds whichever way Body was
            // assigned. Body and Animation must not be null by this point.
            Body.Owner = this;
            Animation.Owner = Body;
            Body.CollisionStrategy = GetNewCollisionStrategy();
            this.behaviour = GetNewBehaviourStrategy();
        }

        public virtual void UnloadContent() { }

        protected virtual IRigidBodyCollisionStrategy GetNewCollisionStrategy()
        {
            return LoadType<IRigidBodyCollisionStrategy>(this.Body.CollisionStrategyName);
        }

        protected virtual IRigidBodyBehaviourStrategy GetNewBehaviourStrategy()
        {
            return LoadType<IRigidBodyBehaviourStrategy>(this.BehaviourStrategyName);
        }

        /// <summary>
        /// Returns null for a null or empty name. Otherwise it asks each loaded assembly, in order,
        /// for a type with that exact full name and instantiates the first match with its
        /// parameterless constructor. If that type does not implement T, the "as" cast yields null,
        /// so a mistyped or mismatched name results in no strategy rather than an exception.
        /// </summary>
        protected T LoadType<T>(string name) where T : class
        {
            if (string.IsNullOrEmpty(name)) return null;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(name);
                if (type != null) return Activator.CreateInstance(type) as T;
            }
            return null;
        }

        #endregion

        #region Pass-Throughs (properties)

        [ContentSerializerIgnore]
        public RigidBody RigidBody
        {
            get { return Body; }
        }

        [ContentSerializerIgnore]
        public Sprite Sprite
        {
            get { return Animation.Sprite; }
        }

        #endregion

        #region Behaviour

        public virtual void Update()
        {
            Animation.Update();
            // Animation updates first, then behaviour may change the body for this frame.
            if(behaviour != null) behaviour.Update(this.Body);
        }

        #endregion

        #region Graphics

        public void Flip()
        {
            this.Animation.Flip();
        }

        #endregion

        #region ToString

        public override string ToString()
        {
            return this.GetType().Name + ": " + this.Name;
        }
        #endregion


        [ContentSerializerIgnore]
        public virtual Rectangle BoundRect
        {

            get
            {
                var spr = this.Animation.Sprite;
                // Left edge: the origin is scaled before it is subtracted from the position, while
                // spr.Width is added unscaled on the right edge.
                float x = this.Body.Position.X - spr.Origin.X * spr.Scale.X;
                float x2 = this.Body.Position.X + spr.Width - spr.Origin.X * spr.Scale.X;
                float y = this.Body.Position.Y - spr.Origin.Y * spr.Scale.Y;
                float y2 = this.Body.Position.Y + spr.Height - spr.Origin.Y * spr.Scale.Y;

                // Adding ±0.5 and then casting, which truncates toward zero, rounds half away from
                // zero. For example, 2.5 becomes 3 and -2.5 becomes -3.
                if (x < 0) x -= 0.5f; else x += 0.5f;
                if (x2 < 0) x2 -= 0.5f; else x2 += 0.5f;
                if (y < 0) y -= 0.5f; else y += 0.5f;
                if (y2 < 0) y2 -= 0.5f; else y2 += 0.5f;


                // Worked example: position X 10, Width 20, origin X 10, scale 1 gives x 0 and x2
                // 20. After rounding these become 0.5 and 20.5, so the result is X 0 with width
                // (int)20 + 1 = 21.
                return new Rectangle((int)x, (int)y, (int)(x2 - x) + 1, (int)(y2 - y) + 1);
            }
        }


        #region IRecycled Members
        private bool isRecyclable;
        public bool IsRecyclable
        {
            get
            {
                return isRecyclable;
            }
            set
            {
                isRecyclable = value;
            }
        }
        #endregion

        #region Serialization BS

        [ContentSerializerIgnore]
        public Animation zpg_Animation
        {
            get { return Animation; }
            set { Animation = value; }
        }

        [ContentSerializerIgnore]
        public string zpg_AnimationName
        {
            get { return AnimationName; }
            set { AnimationName = value; }
        }

        [ContentSerializerIgnore]
        public string zpg_Name
        {
            get { return Name; }
            set { Name = value; }
        }

        [ContentSerializerIgnore]
        public bool zpg_Body_IsEnabled
        {
            get { return Body.IsEnabled; }
            set { Body.IsEnabled = value; }
        }


        [ContentSerializerIgnore]
        public bool zpg_Body_IsVisible
        {
            get { return Body.IsVisible; }
            set { Body.IsVisible = value; }
        }
        [ContentSerializerIgnore]
        public bool zpg_Body_IsMotion
        {
            get { return Body.IsMotion; }
            set { Body.IsMotion = value; }
        }
        [ContentSerializerIgnore]
        public BoundingSphere zpg_Body_BoundSphere
        {
            get { return Body.BoundSphere; }
            set { Body.BoundSphere = value; }
        }
        [ContentSerializerIgnore]
        public float zpg_Body_Mass
        {
            get { return Body.Mass; }
            set { Body.Mass = value; }
        }
        [ContentSerializerIgnore]
        public Vector3 zpg_Body_Scale
        {
            get { return Body.Scale; }
            set { Body.Scale = value; }
        }
        [ContentSerializerIgnore]
        public Vector3 zpg_Body_Rotation
        {
            get { return Body.Rotation; }
            set { Body.Rotation = value; }
        }
        [ContentSerializerIgnore]
        public Vector3 zpg_Body_Position
        {
            get { return Body.Position; }
            set { Body.Position = value; }
        }
        [ContentSerializerIgnore]
        public Vector3 zpg_Body_Velocity
        {
            get { return Body.Velocity; }
            set { Body.Velocity = value; }
        }
        [ContentSerializerIgnore]
        public Vector3 zpg_Body_MaxVelocity
        {
            get { return Body.MaxVelocity; }
            set { Body.MaxVelocity = value; }
        }
        /// <summary>
        /// Getter only, and it returns the body's own list, so changes to it affect Body.Children
        /// directly.
        /// </summary>
        [ContentSerializerIgnore]
        public System.Collections.Generic.List<RigidBody> zpg_Body_Children
        {
            get { return Body.Children; }

        }

        [ContentSerializerIgnore]
        public string zpg_Sprite0Tex
        {
            // Read-only pass-through to the animation's value.
            get { return this.Animation.zpg_Sprite0Tex; }
        }
        #endregion


    }
}
