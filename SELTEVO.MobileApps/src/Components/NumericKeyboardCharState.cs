namespace SELTEVO.MobileApps.Components
{
    /// <summary>
    /// A PIN slot is empty or holds a digit; Empty and Filled are the same two states.
    /// </summary>
    public enum NumericKeyboardCharState
    {
        empty = 0,
        busy = 1,
        Empty = empty,
        Filled = busy
    }
}
