// Stand-in for Unity's UnityEngine.Assertions: the game only names it in a `using` line; a namespace exists for other assemblies only if it holds a type.
namespace UnityEngine.Assertions { class Placeholder { } }
