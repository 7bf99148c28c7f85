// Stand-in for the Facebook SDK (Facebook.Unity) and CoLib: the game only names them in `using` lines; a namespace exists for other assemblies only if it holds a type.
namespace Facebook.Unity { class Placeholder { } }
namespace CoLib { class Placeholder { } }
