namespace VisaRM
{
    /// <summary>
    /// Selects the property that GetResourceProperty reads; the values come from the server's type library.
    /// </summary>
    public enum VISA_RESOURCE_PROPERTY
    {
    }
}
