/*
 * Counts progress toward the current step's StepTargets entry; reaching it resets the count and
 * advances Main.CurrentTutorialStep, except at FrostblastPractice, where the count only grows.
 */
namespace Assets.Scripts
{
	public static class Tutorial
	{
		// The progress each TutorialSteps step needs, in its order.
		private static readonly int[] StepTargets = { 1, 3, 1, 3, 1, 3 };

		public static int ObjectiveProgress;

		public static void ChangeObjectiveProgress(int amount)
		{
			ObjectiveProgress += amount;
			// E.g. three calls of 1 finish FireballPractice.
			if (ObjectiveProgress >= StepTargets[(int)Main.CurrentTutorialStep]
				&& Main.CurrentTutorialStep < TutorialSteps.FrostblastPractice)
			{
				ObjectiveProgress = 0;
				Main.CurrentTutorialStep++;
			}
		}

		public enum TutorialSteps
		{
			FireballShow,
			FireballPractice,
			PyroblastShow,
			PyroblastPractice,
			FrostblastShow,
			FrostblastPractice
		}
	}
}
