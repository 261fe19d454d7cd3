/*
 * Fills a list box with a fixed set of standard instrument commands, each a function ID paired
 * with its display text, and ties the list to a parent form from which it reads the target
 * instrument and the execution preference. Both construction paths populate the list, but the
 * parameterless one leaves the parent null, so SetParent must run before GetExecutionPreference.
 */
using System.Windows.Forms;

using TalkerListener;

    internal class CFunctionSelectionListbox : ListBox
{
    private TalkerListenerForm m_parentForm = null;
    private CFunctionListElement m_objFunctionListElement = null;
    /// <summary>
    /// Instrument taken from the parent form in Init.
    /// </summary>
    private CInstrument m_objTargetInstrument = null;

    internal CFunctionSelectionListbox()
    {
        InitializeUI();
    }

    internal CFunctionSelectionListbox(TalkerListenerForm parentForm)
    {
        Init(parentForm);
    }
    /// <summary>
    /// Passes through the parent form's preference and its return value unchanged.
    /// </summary>
    internal bool GetExecutionPreference(out bool bPreference)
    {
        return m_parentForm.GetExecutionPreference(out bPreference);
    }

    private void Init(TalkerListenerForm parentForm)
    {
        this.m_parentForm = parentForm;
        InitializeUI();
        m_objTargetInstrument = m_parentForm.GetInstrument();
    }

    internal void SetParent(TalkerListenerForm parentForm)
    {
        Init(parentForm);
    }

    private void InitializeUI()
    {
        PopulateList();
    }
    /// <summary>
    /// Clears first, so the repeated calls from the constructor and SetParent never duplicate rows.
    /// </summary>
    internal void PopulateList()
    {
        this.Items.Clear();
   
        CFunctionListElement functionListElement = null;

        // IDs run consecutively from 1000 to 1010 in list order; the list box shows each element's
        // ToString text.
        functionListElement = new CFunctionListElement(1000, "Identification Query");
        this.Items.Add(functionListElement);

        functionListElement = new CFunctionListElement(1001, "Zero Options");
        this.Items.Add(functionListElement);

        functionListElement = new CFunctionListElement(1002, "Clear All Errors");
        this.Items.Add(functionListElement);

        functionListElement = new CFunctionListElement(1003, "Request Service Reqest");
        this.Items.Add(functionListElement);

        functionListElement = new CFunctionListElement(1004, "Operation Complete");
        this.Items.Add(functionListElement);

        functionListElement = new CFunctionListElement(1005, "Operation Complete Blocking");
        this.Items.Add(functionListElement);

        functionListElement = new CFunctionListElement(1006, "Get Instrument State");
        this.Items.Add(functionListElement);

        functionListElement = new CFunctionListElement(1007, "Set Instrument State");
        this.Items.Add(functionListElement);

        functionListElement = new CFunctionListElement(1008, "Do Self Test");
        this.Items.Add(functionListElement);

        functionListElement = new CFunctionListElement(1009, "Reset");
        this.Items.Add(functionListElement);

        functionListElement = new CFunctionListElement(1010, "Query Instrument Status");
        this.Items.Add(functionListElement);
    }
}
