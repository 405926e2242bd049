/*
 * Scales this transform by the screen aspect ratio relative to 16:9. The check runs at Awake and
 * again in any frame where the screen size changes.
 */
using UnityEngine;

internal class UIResolution : MonoBehaviour {
private int width;
private int height;
public bool scaleHeight;
private void Awake() {
    width = Screen.width;
    height = Screen.height;
    UpdateScale();
}
private void Update() {
    if (width != Screen.width || height != Screen.height) {
        width = Screen.width;
        height = Screen.height;
        UpdateScale();
    }
}
public void UpdateScale() {
    float baseAspect = 1.7777778f;
    float screenAspect = Screen.width / (float)Screen.height;
    // Example: a 1024x768 screen gives 1.333 / 1.778 = 0.75 on x and z. y also gets 0.75 only when
    // scaleHeight is set, and stays 1 otherwise.
    float factor = screenAspect / baseAspect;
    float y = scaleHeight ? factor : 1f;
    base.transform.localScale = new Vector3(factor, y, factor);
}
}
