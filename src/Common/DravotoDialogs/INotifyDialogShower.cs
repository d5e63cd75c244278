namespace Common.DravotoDialogs
{
    /// <summary>
    /// Shows one fixed notice, e.g. that a pack was installed.
    /// </summary>
    public interface INotifyDialogShower
    {
        void Show();
    }
}
