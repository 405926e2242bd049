// Stand-in for the ScenePlane component (a backdrop plane under the main camera) that selectcharacter
// finds and removes. It has no work.
using UnityEngine;

public class ScenePlane : MonoBehaviour
{
}
