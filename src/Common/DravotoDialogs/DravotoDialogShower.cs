/*
 * Shows the dialog as a WPF MessageBox with a single OK button, mapping the icon enum to a
 * MessageBox image.
 */
using System.Windows;

namespace Common.DravotoDialogs
{
    /// <summary>
    /// <see cref="IDravotoDialogShower"/> over the WPF message box.
    /// </summary>
    public class DravotoDialogShower : IDravotoDialogShower
    {
        public void Show(string title, string message, DravotoDialogIcon icon = DravotoDialogIcon.None)
        {
            // Success gives Information; None and any other value give no image.
            MessageBox.Show(message, title, MessageBoxButton.OK,
                icon == DravotoDialogIcon.Success ? MessageBoxImage.Information : MessageBoxImage.None);
        }
    }
}
