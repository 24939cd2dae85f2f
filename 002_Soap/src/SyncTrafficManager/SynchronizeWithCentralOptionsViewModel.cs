/*
 * Wraps Revit's synchronize-with-central and relinquish options as bindable properties for a
 * dialog. The constructor settles on non-null option objects and switches every relinquish flag
 * on. Each property setter then writes straight into one of those two objects and raises change
 * notifications. The relinquish flags reach the sync options only when
 * GetSynchronizeWithCentralOptions is called, so it must run after editing and before the options
 * are used.
 */
using Autodesk.Revit.DB;
using Soap.MVVM;

namespace Soap.SyncTrafficManager
{
   public class SynchronizeWithCentralOptionsViewModel : ViewModelBase
   {
      /// <summary>
      /// Edited in place by the Comment, Compact and SaveLocalBeforeAfter setters, and never null
      /// after construction.
      /// </summary>
      private SynchronizeWithCentralOptions syncWithCentralOptions;
      private RelinquishOptions             relinquishOptions;

      public SynchronizeWithCentralOptionsViewModel( SynchronizeWithCentralOptions syncWithCentralOptions, RelinquishOptions relinquishOptions = null )
      {
         this.syncWithCentralOptions = syncWithCentralOptions;

         // With no sync options, a fresh instance is made and the relinquish argument is not
         // consulted, so the field stays null until the fallback below.
         if( this.syncWithCentralOptions == null )
            this.syncWithCentralOptions = new SynchronizeWithCentralOptions();
         else
         if( relinquishOptions == null )
            this.relinquishOptions = this.syncWithCentralOptions.GetRelinquishOptions();
         else
            this.relinquishOptions = relinquishOptions;

         // Covers the first branch and a null result from GetRelinquishOptions, starting from an
         // instance with every flag off.
         if( this.relinquishOptions == null )
            this.relinquishOptions = new RelinquishOptions( false );

         // Every flag is forced on whatever the source held, and when the caller passed its own
         // RelinquishOptions, that same object is changed.
         this.relinquishOptions.CheckedOutElements = true;
         this.relinquishOptions.FamilyWorksets     = true;
         this.relinquishOptions.StandardWorksets   = true;
         this.relinquishOptions.UserWorksets       = true;
         this.relinquishOptions.ViewWorksets       = true;
      }

      public string Comment
      {
         get => syncWithCentralOptions.Comment;
         set
         {
            // Returning on an unchanged value stops bindings from re-notifying on every write.
            if( Comment == value )
               return;

            syncWithCentralOptions.Comment = value;

            RefreshProperty( "Comment" );

            NotifyPropertyChanged( nameof(Comment) );
         }
      }

      public bool Compact
      {
         get => syncWithCentralOptions.Compact;
         set
         {
            if( Compact == value )
               return;

            syncWithCentralOptions.Compact = value;

            RefreshProperty( "Compact" );

            NotifyPropertyChanged( nameof(Compact) );
         }
      }

      public bool RelinquishBorrowedElements
      {
         get => relinquishOptions.CheckedOutElements;
         set
         {
            if( RelinquishBorrowedElements == value )
               return;

            relinquishOptions.CheckedOutElements = value;

            NotifyPropertyChanged( nameof(RelinquishBorrowedElements) );
         }
      }

      public bool RelinquishFamilyWorksets
      {
         get => relinquishOptions.FamilyWorksets;
         set
         {
            if( RelinquishFamilyWorksets == value )
               return;

            relinquishOptions.FamilyWorksets = value;

            RefreshProperty( "RelinquishFamilyWorksets" );

            NotifyPropertyChanged( nameof(RelinquishFamilyWorksets) );
         }
      }

      public bool RelinquishProjectStandardWorksets
      {
         get => relinquishOptions.StandardWorksets;
         set
         {
            if( RelinquishProjectStandardWorksets == value )
               return;

            relinquishOptions.StandardWorksets = value;

            RefreshProperty( "RelinquishProjectStandardWorksets" );

            NotifyPropertyChanged( nameof(RelinquishProjectStandardWorksets) );
         }
      }

      public bool RelinquishUserCreatedWorksets
      {
         get => relinquishOptions.UserWorksets;
         set
         {
            if( RelinquishUserCreatedWorksets == value )
               return;

            relinquishOptions.UserWorksets = value;

            RefreshProperty( "RelinquishUserCreatedWorksets" );

            NotifyPropertyChanged( nameof(RelinquishUserCreatedWorksets) );
         }
      }

      public bool RelinquishViewWorksets
      {
         get => relinquishOptions.ViewWorksets;
         set
         {
            if( RelinquishViewWorksets == value )
               return;

            relinquishOptions.ViewWorksets = value;

            RefreshProperty( "RelinquishViewWorksets" );

            NotifyPropertyChanged( nameof(RelinquishViewWorksets) );
         }
      }

      public bool SaveLocalBeforeAfter
      {
         // Reads true only when both flags are set: Before true and After false reads false, and
         // setting true then sets both.
         get => syncWithCentralOptions.SaveLocalBefore && syncWithCentralOptions.SaveLocalAfter;
         set
         {
            // Setting false while just one flag is set returns here, since the getter already
            // reads false, which leaves that flag on.
            if( SaveLocalBeforeAfter == value )
               return;

            syncWithCentralOptions.SaveLocalBefore = syncWithCentralOptions.SaveLocalAfter = value;

            RefreshProperty( "SaveLocalBeforeAfter" );

            NotifyPropertyChanged( nameof(SaveLocalBeforeAfter) );
         }
      }

      public SynchronizeWithCentralOptions GetSynchronizeWithCentralOptions()
      {
         SynchronizeWithCentralOptions syncOptions = null;

         // Both fields are filled by the constructor, so after construction this returns the same
         // instance the setters edit rather than a copy.
         if( syncWithCentralOptions != null && relinquishOptions != null )
         {
            syncWithCentralOptions.SetRelinquishOptions( relinquishOptions );

            syncOptions = syncWithCentralOptions;
         }

         return syncOptions;
      }
   }
}
