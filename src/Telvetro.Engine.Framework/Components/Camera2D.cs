using Telvetro.Engine.Core;
using Microsoft.Xna.Framework;

namespace Telvetro.Engine.Components
{
    public class Camera2D : GameObjectBase
    {
        #region Constant Definitions

        /// <summary>
        /// Half-width of the allowed X and Z range.
        /// </summary>
        const float maxRange = 10000;

        #endregion

        /// <summary>
        /// Bounds are ±10000 on X and Z and 0.01 to 350 on Y. The start height of .13 lies inside
        /// them, and Velocity starts at 4 on every axis.
        /// </summary>
        protected override void InitializeCore()
        {
            base.InitializeCore();
            this.minPos = new Vector3(-maxRange, 0.01f, -maxRange);
            this.maxPos = new Vector3(maxRange, 350, maxRange);
            this.Position = new Vector3(0, .13f, 0);
            this.Velocity = new Vector3(4);
        }

        #region Events
        /// <summary>
        /// Event ensures that subscribers can track when the camera's
        /// position changes without polling the value continually.
        /// </summary>
        public event CameraPositionChangedHandler CameraPositionChanged;


        /// <summary>
        /// Tracks the minimum position of the camera
        /// </summary>
        private Vector3 minPos;

        /// <summary>
        /// Tracks the maximum position of the camera
        /// </summary>
        private Vector3 maxPos;

        /// <summary>
        /// Tracks the position of the camera.
        /// </summary>
        Vector3 position;
        #endregion

        #region Properties
        /// <summary>
        /// Getter and setter for the position of the camera
        /// </summary>
        public Vector3 Position
        {
            get { return position; }
            // Every assignment raises CameraPositionChanged, even if the value is unchanged. The
            // value is not clamped to minPos or maxPos here.
            set
            {
                position = value;
                OnCameraPositionChanged();
            }
        }
        #endregion

        private void OnCameraPositionChanged()
        {
            if (CameraPositionChanged != null)
            {
                CameraPositionChanged(position);
            }
        }

        public delegate void CameraPositionChangedHandler(Vector3 position);

        public Vector3 Velocity
        {
            get;
            set;
        }
    }
}
