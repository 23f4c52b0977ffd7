using UnityEngine;

/// <summary>
/// Base of the placeable buildings such as TurretBase.
/// </summary>
public class Base : MonoBehaviour
{
}
