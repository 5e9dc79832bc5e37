/*
 * An arena's ground, which picks the dust material of the cars' tyres.
 */

namespace Utils
{
	public enum GroundType
	{
		Sand,
		Stone,
		Snow
	}
}
