namespace ZALRIRO.UI
{
    /// <summary>
    /// Window messages of the tab control that TablessTabControl answers to hide its tabs.
    /// </summary>
    public enum TabControlWithoutTabsWM
    {
        TCM_ADJUSTRECT = 0x1328
    }
}
