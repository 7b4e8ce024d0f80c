namespace FENLETRA.UIFrameWork_1
{
    /// <summary>
    /// 面板类型
    /// </summary>
    public enum UIPanelType
    {
        MainPanel,
        OptionPanel,
        PlayPanel,
        GameOverPanel,
        FENLETRAPanel
    }
}
