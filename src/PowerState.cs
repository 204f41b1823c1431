/*
 * A two-state power setting, either On or Off.
 */
using UnityEngine;

public enum PowerState { On, Off }
