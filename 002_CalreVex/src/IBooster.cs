/// <summary>
/// Contract for boosters, which act on the slot passed to ExecuteBooster.
/// </summary>
public interface IBooster
{
    void ExecuteBooster(Slot slot);
}
