/*
 * Routes the public Initialize and Update to protected InitializeCore and UpdateCore, which do
 * nothing unless a subclass overrides them.
 */
using Telvetro.Engine.Integration;

namespace Telvetro.Engine.Core
{
    public abstract class GameObjectBase : IHasInitialization
    {
        public void Initialize()
        {
            this.InitializeCore();
        }

        public void Update()
        {
            this.UpdateCore();
        }

        protected virtual void InitializeCore() { }

        protected virtual void UpdateCore() { }
    }
}
