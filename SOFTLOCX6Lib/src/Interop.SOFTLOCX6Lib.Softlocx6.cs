namespace SOFTLOCX6Lib
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Coclass interface of the control: its methods and its events. CoClass lets "new Softlocx6()"
    /// create a Softlocx6Class.
    /// </summary>
    [ComImport, Guid("424E2B89-8F65-4B3D-9AD3-54D49D5EA41A"), CoClass(typeof(Softlocx6Class))]
    public interface Softlocx6 : _DSoftlocx6, _DSoftlocx6Events_Event
    {
    }
}
