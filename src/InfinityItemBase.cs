/*
 * Unity's Awake and Start are forwarded to virtual hooks. Start also passes InfiniteItemBehavior's
 * itemDataIndex into InfiniteItem_DataSet when that component exists.
 */
using UnityEngine;

public class InfinityItemBase : MonoBehaviour {
private void Awake() {
    OnAwake();
}
public virtual void OnAwake() {
}
private void Start() {
    OnStart();
}
public virtual void OnStart() {
    if (transform.GetComponent<InfiniteItemBehavior>() != null) {
        InfiniteItem_DataSet(transform.GetComponent<InfiniteItemBehavior>().itemDataIndex);
    }
}
public virtual void InfiniteItem_DataSet(int num) {
}
}
