// Stand-in for Edy's Vehicle Physics camera: the car camera follows its target from behind.
using UnityEngine;

namespace EVP
{
    public class VehicleCameraController : MonoBehaviour
    {
        public Transform target;
        public float distance = 6f, height = 3f;

        void LateUpdate()
        {
            if (target == null) return;
            transform.position = target.position - target.forward * distance + Vector3.up * height;
            transform.LookAt(target);
        }
    }
}
