using System.Text.RegularExpressions;

namespace Soap.Utils
{
    public class Characters
    {
        /// <summary>
        /// Uses Regex to remove any 'special' characters from a string.
        /// </summary>
        /// <param name="str">String to be processed.</param>
        public static string RemoveSpecialCharacters(string str)
        {           
            return Regex.Replace(str, "[^a-zA-Z0-9_.]+", "", RegexOptions.Compiled);            
        }
    }
}
