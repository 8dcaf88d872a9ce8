// Stand-in for the PathologicalGames pooling plug-in: the scripts name its namespace and call none of it.
namespace PathologicalGames
{
	internal class Placeholder
	{
	}
}
