/// <summary>
/// Two sides, Left and Right; Left is 0, so it is the default value.
/// </summary>
public enum ProjectorSide
{
    Left,
    Right
}
