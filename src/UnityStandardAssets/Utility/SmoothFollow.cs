using System;
using UnityEngine;


namespace UnityStandardAssets.Utility
{
    public class SmoothFollow : MonoBehaviour
    {

        // The target we are following
        public Transform target;
        /// <summary>
        /// Each damping value times deltaTime is the lerp fraction, and Lerp clamps it at 1. 0
        /// freezes that axis, and rotationDamping 3 at 60 fps closes 5% of the gap a frame.
        /// </summary>
        [SerializeField] private float rotationDamping;
        [SerializeField] private float heightDamping;
        [SerializeField] private float distance = 10.0f;
        [SerializeField] private float height = 5.0f;
        // Use this for initialization
        void Start() { }


        // Update is called once per frame
        void LateUpdate()
        {
            // Early out if we don't have a target
            if (!target)
                return;

            // Calculate the current rotation angles
            var wantedRotationAngle = target.eulerAngles.y;
            // Only the target's height and yaw are followed. Its pitch and roll are ignored.
            var wantedHeight = target.position.y + height;

            var currentRotationAngle = transform.eulerAngles.y;
            var currentHeight = transform.position.y;

            // Damp the rotation around the y-axis
            currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

            // Damp the height
            currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

            // Convert the angle into a rotation
            var currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

            // Set the position of the camera on the x-z plane to:
            // distance meters behind the target
            transform.position = target.position;
            // This starts from the target's current position, so only yaw and height lag behind.
            // Sideways movement is followed at once.
            transform.position -= currentRotation*Vector3.forward*distance;

            // Set the height of the camera
            transform.position = new Vector3(transform.position.x,currentHeight,transform.position.z);

            // Always look at the target
            transform.LookAt(target);
        }
    }
}
