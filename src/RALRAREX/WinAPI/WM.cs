namespace RALRAREX.WinAPI
{
    /// <summary>
    /// Window messages
    /// </summary>
    public enum WM
    {
        TIMER = 0x0113,
    }
}
