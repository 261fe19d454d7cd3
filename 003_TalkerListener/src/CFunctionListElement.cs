/// <summary>
/// Pairs a numeric function ID with the text shown for it; ToString returns that text so a ListBox
/// displays it, and both getters hand their value out through an out parameter and always return
/// true.
/// </summary>
internal class CFunctionListElement
{
    private int m_nFunctionID = 0;
    private string m_strDisplayName = "";
    private bool m_bAddressed = false;
    internal CFunctionListElement(int nFunctionID, string strDisplayName)
    {
        Init(nFunctionID, strDisplayName);
    }

    private void Init(int nFunctionID, string strDisplayName)
    {
        this.m_nFunctionID = nFunctionID;
        this.m_strDisplayName = strDisplayName;

    }
    internal bool GetDisplayName(out string strDisplayName)
    {
        strDisplayName = m_strDisplayName;
        return true;
    }
    internal bool GetFunctionID(out int nFunctionID)
    {
        nFunctionID = m_nFunctionID;
        return true;
    }

    public override string ToString()
    {
        return m_strDisplayName;
    }
}
