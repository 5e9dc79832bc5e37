/*
 * The special rule a match may be played with (offered before a match for watching an ad).
 */

namespace Utils
{
	public enum SpecialRules
	{
		None,
		HyperMode,
		TwoVSTwo,
		CrazyMode
	}
}
