namespace FPDOTNETSetupTool
{
    /// <summary>
    /// Named by a using static in frmSettingPrinter.cs; nothing is used from it.
    /// </summary>
    public static class Library
    {
    }
}
