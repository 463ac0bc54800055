using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Flags match as "/name" or "-name" in any letter case. The value is always the argument after the
/// flag.
/// </summary>
public static class CommandLineUtility
{
    /// <summary>
    /// Basically all the possible flag prefixes
    /// </summary>
    private static string[] FLAG_PREFIXES
    {
        // A new array is built on every read, so no caller can change the prefixes seen by others.
        get
        {
            return new string[] {
                "/",
                "-"
            };
        } 
    }

    /// <summary>
    /// Returns all commandline arguments including the app path
    /// </summary>
    private static string[] flags;
    public static string[] CommandLineArguments
    {
        get
        {
            // Read once and cached. Later calls get the same array, including any change a caller
            // made to it.
            if (flags == null)
            {
                flags = System.Environment.GetCommandLineArgs();                
            }
            return flags;
        }
    }
    /// <summary>
    /// Gets a string from the commandline that follows a flag, example value /path C:/something/valueToBeRead 
    /// returns value "C:/something/valueToBeRead"
    /// </summary>
    /// <param name="flag">the string value to find the flag.</param>
    /// <returns></returns>
    public static string GetArgValue(string flag)
    {
        string[] possibleMatches = new string[FLAG_PREFIXES.Length];
        //flags can be called with all the prefixes    
        for (int k = 0; k < possibleMatches.Length; k++)
            possibleMatches[k] = FLAG_PREFIXES[k] + flag.ToLower();         

        // Index 0 is the app path and is checked like any other argument.
        for (int i = 0; i < CommandLineArguments.Length; i++)
        {
            if (possibleMatches.ContainsArgument(CommandLineArguments[i], true))
            {
                // A flag in last place has no value, so the search goes on and a later copy of the
                // flag can still supply one.
                if (i + 1 < CommandLineArguments.Length)
                {
                    // The next argument is returned as it is, even when it starts with a prefix.
                    // For "-path -x" the result is "-x".
                    return CommandLineArguments[i+1];
                }
            }
        }
        // Returns an empty string, never null, when no flag has a following argument.
        return "";
    }

    /// <summary>
    /// returns a directory path if it finds a command line flag
    /// </summary>
    /// <param name="flag"></param>
    /// <returns></returns>
    public static string GetDirectoryArg(string flag)
    {
        string result = GetArgValue(flag);        

        // The value must name an existing directory. A relative path is resolved against the
        // current working directory.
        if(!string.IsNullOrEmpty(result) && Directory.Exists(result))
        {
            return Path.GetFullPath(result);
        }
        return "";
    }

    /// <summary>
    /// Forces a string[] instance methods to check a potential match with each string in the array.
    /// </summary>
    /// <param name="arr"></param>
    /// <param name="argument"></param>
    /// <param name="ignoreCase"></param>
    /// <returns></returns>    
    public static bool ContainsArgument(this string[] arr, string argument, bool ignoreCase = true )
    {
        // Ordinal comparison, so no culture rules apply to the letter case.
        StringComparison comparisonType = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal; 

        for (int i = 0; i < arr.Length; i++) 
        {
            if (String.Equals(arr[i], argument, comparisonType))            
                return true;            
        }
        return false;
    }
}
