/*
 * Holds intervention options as plain auto-properties with no change notification; most are
 * nullable so an unset value stays distinct from false or zero, while AllowTemporarily starts
 * false.
 */
using Newtonsoft.Json;
using System;

namespace Soap.Models
{
   [Serializable]
   public class InterventionSettings
   {
      public int? Mode
      {
         get; set;
      }

      public int? Mode2
      {
         get; set;
      }

      public string WarningOnlyMessage
      {
         get; set;
      }

      public string DisbledMessage
      {
         get; set;
      }
      public bool? IsEnabled { get; set; }

      public bool? IsCommentRequired { get; set; }
      public bool? IsInstantNotificationEnabled { get; set; }

      public bool AllowTemporarily { get; set; } = false;
   }
}
