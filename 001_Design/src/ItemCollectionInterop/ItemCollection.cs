namespace ItemCollectionInterop
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Declared as IUnknown-based, so COM callers see no IDispatch members on it.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface ItemCollection
    {
    }
}
