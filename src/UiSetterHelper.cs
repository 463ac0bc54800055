/*
 * Extension methods set the value of a Toggle, Slider, Scrollbar or Dropdown through non-public
 * members found by reflection, with the callback flag defaulting to false. The lookups run once in
 * the static constructor, before any Set call, and are reused for every call.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class UiSetterHelper
{
    static readonly MethodInfo mi_Toggle;
    static readonly MethodInfo mi_Slider;
    static readonly MethodInfo mi_Scrollbar;
    static readonly FieldInfo mi_Dropdown_value;
    static readonly MethodInfo mi_Dropdown_refresh;

    public static void Set(this Toggle self, bool isOn, bool sendCallback = false)
    {
        mi_Toggle.Invoke(self, new object[] { isOn, sendCallback });
    }
    public static void Set(this Slider self, float value, bool sendCallback = false)
    {
        mi_Slider.Invoke(self, new object[] { value, sendCallback });
    }
    public static void Set(this Scrollbar self, float value, bool sendCallback = false)
    {
        mi_Scrollbar.Invoke(self, new object[] { value, sendCallback });
    }
    public static void Set(this Dropdown self, int value)
    {
        mi_Dropdown_value.SetValue(self, value);
        mi_Dropdown_refresh.Invoke(self, new object[] { });
    }

    static UiSetterHelper()
    {
        mi_Toggle = GetInternalSetMethod(typeof(Toggle));
        mi_Slider = GetInternalSetMethod(typeof(Slider));
        mi_Scrollbar = GetInternalSetMethod(typeof(Scrollbar));
        // The Dropdown path writes the m_Value field directly, skipping its public setter, then
        // calls Refresh so the shown option follows the new value.
        mi_Dropdown_value = typeof(Dropdown).GetField("m_Value", BindingFlags.NonPublic | BindingFlags.Instance);
        mi_Dropdown_refresh = typeof(Dropdown).GetMethod("Refresh", BindingFlags.NonPublic | BindingFlags.Instance);
    }

    static MethodInfo GetInternalSetMethod(Type type)
    {
        var methods = type.GetMethods(BindingFlags.NonPublic | BindingFlags.Instance);
        for (int i = 0; i < methods.Length; ++i)
        {
            // The first non-public method named Set with two parameters is taken; if none exists
            // the result is null.
            if (methods[i].Name == "Set" && methods[i].GetParameters().Length == 2)
            {
                return methods[i];
            }
        }
        return null;
    }
}
