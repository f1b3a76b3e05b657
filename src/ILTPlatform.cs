/// <summary>
/// Platform bridge: Init first, then open the store page or ask whether a package is installed.
/// </summary>
internal interface ILTPlatform
{
    void Init();
    void GoToMarket();
    bool CheckInstalled(string packageName);
}
