/*
 * Declares the P_North pet type, adding nothing to EnemyPet.
 */
using UnityEngine;

public class P_North : EnemyPet
{
}
