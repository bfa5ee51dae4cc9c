/*
 * Keeps the current and the previous mouse state for each of four player slots. Update shifts
 * current into last, then reads the mouse once.
 */
using Microsoft.Xna.Framework.Input;

namespace Telvetro.Engine.Services
{
    public class InputState
    {
        private const int MaxInputs = 4;

        /// <summary>
        /// one mouse state per PlayerIndex
        /// </summary>
        public readonly MouseState[] CurrentMouseStates = new MouseState[MaxInputs];
        public readonly MouseState[] LastMouseStates = new MouseState[MaxInputs];

        public void Update()
        {
            MouseState mouseState = Mouse.GetState();
            // The single reading fills all four slots, so every PlayerIndex sees the same pointer.
            for (int i = 0; i < MaxInputs; i++)
            {
                // Shifting before the overwrite keeps last one frame behind; two Updates in one
                // frame leave both equal.
                this.LastMouseStates[i] = this.CurrentMouseStates[i];
                this.CurrentMouseStates[i] = mouseState;
            }
        }
    }
}
