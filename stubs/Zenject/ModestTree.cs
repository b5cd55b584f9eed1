// Stands in for ModestTree, the helper namespace that ships with Zenject; the game only names it in a using line.
namespace ModestTree
{
	static class Assert { }
}
