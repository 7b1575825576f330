namespace Microsoft.Shell
{
    /// <summary>
    /// Window message ids for NativeMethods.MessageHandler.
    /// </summary>
    internal enum WM
    {
    }
}
