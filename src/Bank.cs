namespace Assets.Scripts
{
	public static class Bank
	{
		// Tells the bank screen to rebuild its offers.
		public static bool RefreshIsNeeded;
	}
}
