/*
 * Holds an array of GameObjects that a pet skill effect applies to.
 */
using UnityEngine;

public class PetSkillEffectByTarget : MonoBehaviour
{
    public GameObject[] m_EffectApplyTarget;
}
