namespace Telvetro.Engine.Integration
{
    /// <summary>
    /// Static so any object can read the frame time without having it passed in; Animation counts
    /// its frame timers down with it.
    /// </summary>
    public static class Services
    {
        /// <summary>
        /// seconds of the current frame, set by the game each Update
        /// </summary>
        public static float ElapsedTime;
    }
}
