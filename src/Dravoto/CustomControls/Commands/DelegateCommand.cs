using System;

namespace Dravoto.CustomControls.Commands
{
    /// <summary>
    /// The same command as <see cref="Common.Commands.DelegateCommand"/>, under the namespace the
    /// custom controls use.
    /// </summary>
    public class DelegateCommand : Common.Commands.DelegateCommand
    {
        public DelegateCommand(Action execute)
            : base(execute)
        {
        }
    }
}
