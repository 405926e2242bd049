// Stand-in for the Fast Shadows add-on's FS_ShadowSimple component (a blob shadow under a character).
// The game only finds it and switches it (or its object) on and off; with no drawing it has no work.
using UnityEngine;

public class FS_ShadowSimple : MonoBehaviour
{
}
