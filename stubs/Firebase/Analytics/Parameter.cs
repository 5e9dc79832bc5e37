// Stand-in for Firebase.Analytics.Parameter (Firebase SDK), not the real thing: one named event parameter.
using System.Globalization;

namespace Firebase.Analytics
{
	public class Parameter
	{
		/// <summary>The parameter's name and value, for a test to read (a long, a double or a string).</summary>
		public string Name { get; private set; }
		public object Value { get; private set; }

		public Parameter(string parameterName, long parameterValue) { Name = parameterName; Value = parameterValue; }
		public Parameter(string parameterName, double parameterValue) { Name = parameterName; Value = parameterValue; }
		public Parameter(string parameterName, string parameterValue) { Name = parameterName; Value = parameterValue; }

		public override string ToString()
		{
			return Name + ": " + System.Convert.ToString(Value, CultureInfo.InvariantCulture);
		}
	}
}
