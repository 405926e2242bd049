// Stand-in for the (locally modified) MeleeWeaponTrail add-on: the sword-trail component on weapons,
// with the two calls the game makes. ondisable stops the trail, onvisible starts it; there is no
// drawing, so the trail is only its on/off state.
using UnityEngine;

public class MeleeWeaponTrail : MonoBehaviour
{
    /// <summary>Whether the trail is being drawn.</summary>
    public bool Emit = true;

    public void ondisable() { Emit = false; }

    public void onvisible() { Emit = true; }
}
