// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices: Xbox LIVE sign-in, marketplace
// and avatars, which no package registry serves. It holds only what the project calls.
// There is no marketplace here, so the game is never bought: Guide.IsTrialMode answers true
// (trial, unpaid), and only a test's own call may set it otherwise.

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        public static bool IsTrialMode { get; internal set; } = true;
    }

    public enum AvatarBodyType
    {
        Male,
        Female,
    }

    /// <summary>
    /// an avatar's look, as LIVE hands it over; nothing here reads it
    /// </summary>
    public class AvatarDescription
    {
    }
}
