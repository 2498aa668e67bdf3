/// <summary>
/// Two callbacks, OnFastInstantiate and OnFastDestroy, for objects managed by a fast pool.
/// </summary>
public interface IFastPoolItem
{
    void OnFastInstantiate();

    void OnFastDestroy();
}
