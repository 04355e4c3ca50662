using UnityEngine;

/// <summary>
/// Health of an enemy or pedestrian; EnemyAI_Alternate lowers it and CheckHealth reads it.
/// </summary>
public class HealthManager : MonoBehaviour
{
    public int health = 100;
}
