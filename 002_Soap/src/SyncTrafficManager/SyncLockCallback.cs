/*
 * Tells Revit not to wait when the central model is locked.
 */
using Autodesk.Revit.DB;

namespace Soap.SyncTrafficManager
{
   internal class SyncLockCallback : ICentralLockedCallback
   {
      public bool ShouldWaitForLockAvailability()
      {
         return false;
      }
   }
}
