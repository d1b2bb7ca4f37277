/*
 * Eases the camera every frame toward a target rotation and position. The target yaw steps by a
 * fixed fraction of a full turn on GridEvents rotate events, and the target height comes from a
 * grid's active floor. Start copies the current transform into the targets, so Update leaves the
 * camera still until a rotate or height call changes them. The static main refers to the instance
 * that woke last.
 */
using UnityEngine;
using PELDETEC;

namespace Legacy
{
    public class CameraController : MonoBehaviour
    {
        private Quaternion m_TargetRotation;
        private Vector3 m_TargetPosition;

        /// <summary>
        /// Number of steps in a full turn: with 4, each rotation adds or removes 90 degrees of yaw.
        /// </summary>
        public int m_RotationSteps = 4;

        public float m_RotationSpeed = 5.0f;
        public float m_MovementSpeed = 3.0f;
        public static CameraController main = null;

        void Awake()
        {
            main = this;
        }
        // Use this for initialization
        void Start()
        {
            m_TargetPosition = transform.position;
            m_TargetRotation = transform.rotation;
            GridEvents.CameraRotated += OnCameraRotated;
        }

        void OnDestroy()
        {
            GridEvents.CameraRotated -= OnCameraRotated;
        }

        private void OnCameraRotated(object sender, RotationArgs args)
        {
            if (args.direction == RotationArgs.Direction.Left)
            {
                RotateLeft();
            }
            else
            {
                RotateRight();
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Each frame moves a fraction of the remaining gap, which gives an easing approach.
            // Slerp and Lerp clamp the factor to 1, so a very long frame snaps straight to the
            // target.
            transform.rotation = Quaternion.Slerp(transform.rotation, m_TargetRotation, m_RotationSpeed * Time.deltaTime);
            transform.position = Vector3.Lerp(transform.position, m_TargetPosition, m_MovementSpeed * Time.deltaTime);
        }

        public void RotateLeft()
        {
            // The step multiplies the target, not the current rotation. Presses made while the
            // camera is still turning therefore add whole steps, e.g. two quick presses with 4
            // steps give 180 degrees.
            m_TargetRotation = Quaternion.Euler(0.0f, 360.0f / m_RotationSteps, 0.0f) * m_TargetRotation;
        }

        public void RotateRight()
        {
            m_TargetRotation = Quaternion.Euler(0.0f, -360.0f / m_RotationSteps, 0.0f) * m_TargetRotation;
        }

        public void SetHeight(float height)
        {
            m_TargetPosition.y = height;
        }

        public void UpdateHeightToGrid(RoomGrid grid)
        {
            // Height is the grid's world Y plus its active floor value, e.g. floor 3 on a grid at
            // y 10 gives 13.
            SetHeight(grid.m_ActiveFloor + grid.transform.position.y);
        }
    }

}
