/*
 * Carries an email address and a code as two string fields under the keys Email and Code; neither
 * is checked for format or length here.
 */
using Newtonsoft.Json;

namespace Soap.Models
{
    public class RequestOptionsMFAEmail
    {
        public RequestOptionsMFAEmail() { }
        public RequestOptionsMFAEmail(string email = null, string code = null)
        {
            this.Email = email;
            this.Code = code;
        }
        [JsonProperty(PropertyName = "Email")]
        public string Email { get; set; }

        [JsonProperty(PropertyName = "Code")]
        public string Code { get; set; }
    }
}
