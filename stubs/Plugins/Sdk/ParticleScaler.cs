// Stand-in for the ParticleScaler add-on's helper that RaidBossHitUIEffect calls: the world scale of a
// transform, the product of the local scales up its parents.
using UnityEngine;

public class ParticleScaler : MonoBehaviour
{
    public static Vector3 GetWorldScale(Transform transform)
    {
        Vector3 scale = Vector3.one;
        for (var t = transform; t != null; t = t.parent) scale = Vector3.Scale(scale, t.localScale);
        return scale;
    }
}
