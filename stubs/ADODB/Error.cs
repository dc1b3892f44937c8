// Replacement of ADODB, Microsoft's record-set library (what part 017 calls). An error a provider reports.
namespace ADODB
{
    /// <summary>Error of an operation: its text and the provider's error code.</summary>
    public class Error
    {
        /// <summary>Creates an error with its description and the provider's error code.</summary>
        public Error(string description, int helpContext)
        {
            Description = description;
            HelpContext = helpContext;
        }

        public string Description { get; }

        /// <summary>The provider's code of the error.</summary>
        public int HelpContext { get; }
    }
}
