/// <summary>
/// An Enemy subclass adding nothing, so it behaves exactly as Enemy.
/// </summary>
public class testDummy : Enemy
{
}
