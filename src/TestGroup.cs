/*
 * The player's group in the onboarding A/B test, as ABTestManager derives it from the saved
 * flags: A gets the new Super Soccer onboarding, B the interstitials after the first-time flow,
 * C (control) neither.
 */
public enum TestGroup
{
	A,
	B,
	C
}
