using System.Collections.Generic;

/// <summary>
/// States that hold for the whole program, set and read from anywhere.
/// </summary>
public static class GlobalStateManager
{
    public enum StateType
    {
        newFile
    }

    static readonly HashSet<StateType> states = new HashSet<StateType>();

    public static void SetGlobalState(StateType state, bool on)
    {
        if (on)
        {
            states.Add(state);
        }
        else
        {
            states.Remove(state);
        }
    }

    public static bool IsGlobalState(StateType state)
    {
        return states.Contains(state);
    }
}
