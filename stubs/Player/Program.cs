// The start of the game outside Unity: plays the Unity player's part for the game's code.
namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			return 0;
		}
	}
}
