// Stand-in for the HResult constants of Microsoft.Runtime.Hosting that VTableHook.cs uses.
namespace Microsoft.Runtime.Hosting
{
    internal static class HResult
    {
        internal const int S_OK = 0;

        /// <summary>HRESULT_FROM_WIN32(ERROR_INSUFFICIENT_BUFFER), Win32 error 122.</summary>
        internal const int ERROR_INSUFFICIENT_BUFFER = unchecked((int)0x8007007A);
    }
}
