using System.Collections.Generic;

/// <summary>
/// States that hold for the whole program, read from anywhere.
/// </summary>
public static class GlobalStateManager
{
    public enum StateType
    {
        newFile
    }

    static readonly HashSet<StateType> states = new HashSet<StateType>();

    public static bool IsGlobalState(StateType state)
    {
        return states.Contains(state);
    }
}
