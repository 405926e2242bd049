/*
 * Exposes its GameObject through the static go, set in Awake.
 */
using UnityEngine;

public class TutorialSkillWindowCubicButtonRoot : MonoBehaviour {
    public static GameObject go;

    void Awake() {
        go = this.gameObject;
    }
}
