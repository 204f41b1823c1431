using UnityEngine;

/// <summary>
/// A property attribute to identify in the custom drawer to display the provided integer property as a time vs. just as an int.
/// </summary>
public class AdTimerAttribute : PropertyAttribute { }
