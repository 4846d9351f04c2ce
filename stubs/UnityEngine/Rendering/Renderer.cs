// Stand-in for Unity's Renderer and MeshRenderer: components that would draw; nothing is drawn.
namespace UnityEngine;

public class Renderer : Component { }

public sealed class MeshRenderer : Renderer { }
