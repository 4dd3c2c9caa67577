// Stands in for Firebase Analytics' event parameter (Firebase.Analytics.Parameter): a name and a value.

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal string Name { get; }

        internal string Value { get; }

        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }
    }
}
