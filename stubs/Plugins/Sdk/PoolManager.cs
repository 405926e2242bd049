// Stand-in for the object-pool helper the bullets call (ShotAttack, ShotObject, ThrowAttack_1):
// PoolManager.Despawn. Nothing in the game spawns from a pool, so a despawned object has no pool to go
// back to: it is switched off and destroyed.
using UnityEngine;

public static class PoolManager
{
    public static void Despawn(GameObject instance)
    {
        if (instance == null) return;
        instance.SetActive(false);
        Object.Destroy(instance);
    }
}
