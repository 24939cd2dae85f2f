namespace MelreNix.Enum
{
    /// <summary>
    /// The codes of DocumentGuidVerificationResult.ActionType: what the add-in does with a model's
    /// cookie after the back end has verified it.
    /// </summary>
    public static class DocumentVerificationResultActionType
    {
        public const int RegisterCookie = 1;
        public const int CopiedDocumentNotRegistered = 2;
        public const int RelinkUnRegisteredProject = 3;
        public const int UpdateExistingProjectInCache = 4;
        public const int CookieRemovedDocumentNoLongerRegistered = 5;
        public const int ReassignCookie = 6;
    }
}
