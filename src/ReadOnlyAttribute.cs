/*
 * Empty PropertyAttribute used to tag serialized fields such as uiType and isSwipe.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute {}
