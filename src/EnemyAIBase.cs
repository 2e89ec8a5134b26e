using UnityEngine;

/// <summary>
/// Has no members; a component type to find on enemy prefabs (the share scene turns it off).
/// </summary>
public class EnemyAIBase : MonoBehaviour
{
}
