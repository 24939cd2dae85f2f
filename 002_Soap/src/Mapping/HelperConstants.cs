namespace Soap.Mapping
{
    public static class HelperConstants
    {
        /// <summary>"-", the workspace the API client is given when no workspace is named.</summary>
        public const string CENTRAL_WORKSPACE_GUID = "-";
    }
}
