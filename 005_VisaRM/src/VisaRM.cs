namespace VisaRM
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Coclass interface: "new VisaRM()" creates the VisaRMClass coclass.
    /// </summary>
    [ComImport, Guid("3B5C2D44-7A1E-4F0B-9C6D-2E8F1A4B5C61"), CoClass(typeof(VisaRMClass))]
    public interface VisaRM : IVisaRM
    {
    }
}
