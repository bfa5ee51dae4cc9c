/*
 * Small contracts shared by engine objects: a recycling flag, initialization, content loading and
 * unloading, sprite scale and rotation, and a position with a bounding sphere.
 */
using Microsoft.Xna.Framework;

namespace Telvetro.Engine.Integration
{
    public interface IRecycled
    {
        bool IsRecyclable { get; set; }
    }

    public interface IHasInitialization
    {
        void Initialize();
    }

    public interface IHasContent
    {
        void LoadContent();
        void UnloadContent();
    }

    public interface ISpriteOwner
    {
        Vector2 Scale { get; }
        float Rotation { get; }
    }

    /// <summary>
    /// QuadTree&lt;T&gt; places objects by Position's X and Y and widens its searches by the
    /// largest BoundingSphere radius.
    /// </summary>
    public interface ISpatialNode
    {
        Vector3 Position { get; }
        BoundingSphere BoundingSphere { get; }
    }
}
