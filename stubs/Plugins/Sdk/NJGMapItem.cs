// Stand-in for the NJG minimap add-on's NJGMapItem component (a marker on the minimap). The game only
// finds it on an enemy and switches it off when the enemy dies; with no minimap it has no work.
using UnityEngine;

public class NJGMapItem : MonoBehaviour
{
}
