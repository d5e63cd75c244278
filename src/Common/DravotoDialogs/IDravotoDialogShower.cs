namespace Common.DravotoDialogs
{
    /// <summary>
    /// Shows a message box with a title, a message and an icon.
    /// </summary>
    public interface IDravotoDialogShower
    {
        void Show(string title, string message, DravotoDialogIcon icon = DravotoDialogIcon.None);
    }
}
