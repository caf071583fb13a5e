using UnityEngine;

/// <summary>
/// Base of small components put on UI objects.
/// </summary>
public class CEIBehaviour : MonoBehaviour
{
}
