/// <summary>
/// Item class on InfinityItemBase that holds a JewelyItemInventory field and overrides nothing.
/// </summary>
public class JewelyItemPanel : InfinityItemBase {
private JewelyItemInventory mJewelyMixInventory;
}
