/*
 * Saved on/off switches for sound effects, music and everyplayOn, all true by default.
 */
using System;
using System.Runtime.Serialization;

namespace Serializer
{
	[Serializable]
	public class Settings
	{
		public bool soundEffectsOn = true;
		public bool musicOn = true;
		[OptionalField]
		public bool everyplayOn = true;
	}
}
