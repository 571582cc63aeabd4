/// <summary>
/// Generic contract for getting and setting an identifier of type TKey.
/// </summary>
public interface IUIdentifiable<TKey>
{
    TKey GetUID();
    void SetUID(TKey value);
}
