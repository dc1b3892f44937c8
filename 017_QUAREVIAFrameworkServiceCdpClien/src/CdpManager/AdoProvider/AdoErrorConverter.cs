/*
 * Turns an ADO Error into a description or a code for the response checker, using a generic text
 * or -1 when no error object is given.
 */
using ADODB;

namespace QUAREVIA.Framework.Service.CdpClient.CdpManager.AdoProvider
{
    static class AdoErrorConverter
    {
        public static string ToString(Error pError)
        {
            if (pError == null)
            {
                return DEFAULT_ERROR_DESCRIPTION;
            }

            return pError.Description;
        }

        public static int ToInt(Error pError)
        {
            if (pError == null)
            {
                return DEFAULT_ERROR_CODE;
            }

            // The code is taken from HelpContext, not from Number.
            return pError.HelpContext;
        }

        const int DEFAULT_ERROR_CODE = -1;
        const string DEFAULT_ERROR_DESCRIPTION = "The CDP error occurred.";
    }
}
