// Stand-in for the host's message box (IDravotoDialogShower; the WPF one does not run under Mono):
// prints the title, message and icon and remembers the last message.
using System;
using Common.DravotoDialogs;

namespace Stubs
{
    public class DravotoDialogShowerConsole : IDravotoDialogShower
    {
        public string LastMessage { get; private set; }

        public void Show(string title, string message, DravotoDialogIcon icon = DravotoDialogIcon.None)
        {
            LastMessage = message;
            Console.WriteLine("message box (" + icon + "): " + title + " - " + message);
        }
    }
}
