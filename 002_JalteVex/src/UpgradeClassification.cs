/// <summary>
/// Size of a building buff; used as an index into the SharedInfoLibrary cost tables (0..3).
/// </summary>
public enum UpgradeClassification
{
    none,
    small,
    medium,
    big
}
