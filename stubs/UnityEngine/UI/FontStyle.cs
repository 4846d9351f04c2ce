// Stand-in for Unity's text style enums (UnityEngine namespace), used by the UI Text.
namespace UnityEngine;

public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
public enum VerticalWrapMode { Truncate, Overflow }
