namespace VisaRM
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The callback object the resource manager hands out through GetCallbackInstance; its events
    /// are those of _IVisaRMCallbacksEvents.
    /// </summary>
    [Guid("5C7E9A12-3D4B-4E8F-A1B2-C3D4E5F60718")]
    public interface VisaRMCallbacks : _IVisaRMCallbacksEvents_Event
    {
    }
}
