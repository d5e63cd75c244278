/*
 * States of an ICountdown; Stopped is zero, so it is the default value.
 */
namespace Common.Services
{
    public enum CountdownState
    {
        Stopped,
        Run
    }
}
