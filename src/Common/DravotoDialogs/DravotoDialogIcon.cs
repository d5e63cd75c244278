/*
 * Icon choice for IDravotoDialogShower; None is zero, so it is the default value.
 */
namespace Common.DravotoDialogs
{
    public enum DravotoDialogIcon
    {
        None,
        Success
    }
}
