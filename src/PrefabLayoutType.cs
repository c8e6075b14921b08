/// <summary>
/// Three layout choices numbered 0 to 2; XLinear is the default value.
/// </summary>
public enum PrefabLayoutType
{
    XLinear = 0,
    XZSpread = 1,
    XZCircular = 2,
}
