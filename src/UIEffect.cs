using UnityEngine;

/// <summary>
/// Marks an effect object shown on the UI (for example the level-up effect); it has no behaviour
/// of its own.
/// </summary>
public class UIEffect : MonoBehaviour
{
}
