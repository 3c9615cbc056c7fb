// Stand-in for the native dialog plugin (DialogManager): it keeps the open dialog (title, comment,
// labels) for the host, which answers it to run the callback.
using System;

public class DialogManager
{
    private string m_LabelPlus = "Ok", m_LabelMinus = "No", m_LabelCancel = "Close";
    private Action<bool> m_Callback;

    public static DialogManager Instance { get; private set; } = new DialogManager();

    public bool IsOpen { get { return m_Callback != null; } }
    public string Title { get; private set; }
    public string Comment { get; private set; }
    public string[] Labels { get; private set; }

    public void SetLabel(string labelPlus, string labelMinus, string labelCancel)
    {
        m_LabelPlus = labelPlus;
        m_LabelMinus = labelMinus;
        m_LabelCancel = labelCancel;
    }

    public void ShowSubmitDialog(string title, string comment, Action<bool> callback) { Open(title, comment, new[] { m_LabelPlus }, callback); }
    public void ShowSubmitDialog(string title, Action<bool> callback) { Open(title, null, new[] { m_LabelPlus }, callback); }
    public void ShowSelectDialog(string title, Action<bool> callback) { Open(title, null, new[] { m_LabelPlus, m_LabelMinus }, callback); }

    /// <summary>The host's answer: true for the plus button, false for minus or cancel.</summary>
    public void Answer(bool isSubmit)
    {
        var callback = m_Callback;
        m_Callback = null;
        callback(isSubmit);
    }

    private void Open(string title, string comment, string[] labels, Action<bool> callback)
    {
        Title = title;
        Comment = comment;
        Labels = labels;
        m_Callback = callback;
    }
}
