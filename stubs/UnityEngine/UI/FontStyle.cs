// Stand-in for Unity's text style enums (UnityEngine namespace), used by the UI Text.
namespace UnityEngine;

public enum FontStyle { Bold = 1, BoldAndItalic = 3 }
public enum TextAnchor { UpperCenter = 1, MiddleCenter = 4 }
public enum VerticalWrapMode { Overflow = 1 }
