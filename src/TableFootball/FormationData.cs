using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Telvetro.TableFootball
{
    /// <summary>
    /// Data struct to manage home positions for each team
    ///     within the table football match...
    /// </summary>
    public class FormationData
    {
        public string Name;
        public List<Vector2> HomePositions;
        public List<float> MovementRange;


        /// <summary>
        /// Mutable static shared by every formation, so a change is seen everywhere.
        /// </summary>
        public static Vector2 GoaliePosition = new Vector2(0.03f, 0.50f);
    }
}
