using UnityEngine;

/// <summary>
/// World domination boots store overlay; only EntityManager names it, and nothing opens it.
/// </summary>
public class WorldDomUpsellOverlay : MonoBehaviour
{
}
