using UnityEngine;

/// <summary>
/// Minimap camera: keeps itself above MiniMapTarget (the player, the car or the raft), which
/// EnterCar and EnterRaft set.
/// </summary>
public class miniCameraScript : MonoBehaviour
{
    public Transform MiniMapTarget;
    public float height = 50f;

    void LateUpdate()
    {
        if (MiniMapTarget != null)
        {
            transform.position = MiniMapTarget.position + Vector3.up * height;
        }
    }
}
