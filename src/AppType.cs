/// <summary>
/// Two named values, 0 and 1, with no behaviour attached.
/// </summary>
public enum AppType
{
    GooglePlay_iOsFree = 0,
    Amazon_iOsFull = 1,
}
