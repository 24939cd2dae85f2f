using System;

namespace Soap.Extensions
{
    static class ExceptionExtensions
    {
        public static string AllDetails(this Exception ex)
        {
            // Same as GatherExceptionDetails.
            return GatherExceptionDetails(ex);
        }

        /// <summary>
        /// Returns a string with information on the specified exception and 
        /// all inner exceptions
        /// </summary>
        public static string GatherExceptionDetails(Exception exception)
        {
            // A null exception yields an empty string.
            string allDetails = string.Empty;

            try
            {
                if (exception != null)
                {
                    allDetails = $"Message: {exception.Message}; Type: {exception.GetType()?.Name}; StackTrace: {exception.StackTrace}";

                    if (exception.InnerException != null)
                    {
                        // Recurses down the inner-exception chain, one "Inner exception" block for
                        // each level.
                        allDetails = allDetails + "\nInner exception:\n" +
                                GatherExceptionDetails(exception.InnerException);
                    }
                }
            }
            // If we get an exception while attempting to get the details of the exception, we want to return info
            // about the exception we got when getting the details not the details of the original exception we 
            // had in the first place
            catch (Exception ex)
            {
                // Keeps whatever was gathered before the failure after the new message.
                allDetails = "Error in plugin specific GatherExceptionDetails(): " + ex.Message + " - " + ex.GetType()?.ToString() +
                    "\nOrignal exception details: " + allDetails;
            }

            return allDetails;
        }
    }
}
