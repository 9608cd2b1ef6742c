/*
 * Holds one header name and value that Send adds to the request as given.
 */
namespace ApiClasses.Rest
{
    public class RestClientHeader
    {
        public RestClientHeader(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public readonly string Name;
        public readonly string Value;
    }
}
