/*
 * Enumerates tutorial town event kinds; Invalid is zero, so it is the default value.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public enum TutorialTownEventType
{
    Invalid,
    Speak,
    ShowHelp,
}
