namespace Assets.Scripts
{
	public static class UltimateSpells
	{
		// The cooldown left of each Spell.TypesOfSpell, in seconds.
		public static readonly float[] Cooldowns = new float[Main.CountEnum<Spell.TypesOfSpell>()];

		public static void CooldownRefresh(Spell.TypesOfSpell type, float seconds)
		{
			Cooldowns[(int)type] -= seconds;
			if (Cooldowns[(int)type] < 0f)
			{
				Cooldowns[(int)type] = 0f;
			}
		}
	}
}
