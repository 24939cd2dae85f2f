/*
 * Holds per-user Project Central settings, which the modal view model serializes to JSON.
 */
using Soap.ProjectCentral.UserGlance;
using System;

namespace Soap.ProjectCentral
{
    [Serializable]
    public class ProjectCentralUserProfileSettings
    {
        public UserAtGlanceUserProfileSettings UserAtGlanceUserProfileSettings { get; set; }
    }
}
