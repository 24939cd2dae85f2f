/*
 * Carries a username, a list of project cookie strings and an optional flag, each serialized by
 * Newtonsoft.Json under a key equal to its property name. A caller can use either the
 * parameterless constructor or the all-optional one and set any subset of values; anything left
 * unset stays null and is written as null.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;


namespace Soap.Models
{
    
    public class RequestOptionUserNameAndProjectCookies
    {
        /// <summary>
        /// Initializes a new instance of the RequestOptionUserNameAndProjectCookies
        /// class.
        /// </summary>
        public RequestOptionUserNameAndProjectCookies() { }

        /// <summary>
        /// Initializes a new instance of the RequestOptionUserNameAndProjectCookies
        /// class.
        /// </summary>
        public RequestOptionUserNameAndProjectCookies(string username = null, IList<string> projectCookieList = null, bool? includeSharedParameterTransitiveMappings = null)
        {
            Username = username;
            ProjectCookieList = projectCookieList;
            IncludeSharedParameterTransitiveMappings = includeSharedParameterTransitiveMappings;
        }
        
        [JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }

        [JsonProperty(PropertyName = "ProjectCookieList")]
        public IList<string> ProjectCookieList { get; set; }

        /// <summary>
        /// Nullable, so there are three states: true, false, and not supplied (null).
        /// </summary>
        [JsonProperty(PropertyName = "IncludeSharedParameterTransitiveMappings")]
        public bool? IncludeSharedParameterTransitiveMappings { get; set; }

    }
}
