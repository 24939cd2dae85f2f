/*
 * Reads, writes and removes ProtectedPinInfo on Revit elements through extensible storage. It uses
 * a schema built from resource GUIDs, and every call goes through
 * MultiCompanyExtensibleStorageHelper keyed by the licensed company id and one field name. Read
 * paths normalise the stored object: a plain comment with no RTF text and no RTF message guid is
 * copied into the RTF field, and the live element's id, unique id and name are stamped onto it.
 * SetProtectedPinInfoForDocument and the list overload of ClearProtectedPinInfoFromDocument run in
 * their own transaction and also pin or unpin views, schedules, family symbols and group types.
 * The other writers open no transaction, so they must run inside one the caller already has open.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using Soap.Models;
using Autodesk.Revit.UI;
using Soap.Extensions;

namespace Soap.ProtectedPins
{
	public static class PinExtensibleStorageHelper
    {
		#region Constants
		/// <summary>
		/// Read from resources once, when the type is initialised. The same name is used for the
		/// schema field and for every Get, Set and Remove.
		/// </summary>
		private static string SCHEMA_PROTECTEDPININFO_FIELD_NAME = Resources.ProtectedPinInfoSchema_ProtectedPinFieldName;
		/// <summary>
		/// Evaluated on each access and null when no license info is loaded.
		/// </summary>
		private static string CompanyGuid => SoapApplication.LicenseInfo?.CompanyId;
		#endregion

		#region GetProtectedPinInfoFromDocument
		/// <summary>
		/// Returns the normalised info of every element carrying the schema. Elements whose stored
		/// value reads as null are skipped.
		/// </summary>
		public static List<ProtectedPinInfo> GetProtectedPinInfoFromDocument(Document document)
		{
			List<ProtectedPinInfo> protectedElementsList = new List<ProtectedPinInfo>();
			Field protectedPinInfoField;
			Entity entity;
			// ExtensibleStorageFilter keeps only elements that hold an entity of this schema GUID.
			ExtensibleStorageFilter extensibleStorageFilter = new ExtensibleStorageFilter(new Guid(Resources.ProtectedPinInfoSchema_SchemaGuid)); ;
			List<Element> collections = new FilteredElementCollector(document)
				.WherePasses(extensibleStorageFilter)
				.ToElements().ToList();
			if (collections != null)
			{
				// Built once per scan and reused for every element.
				var ppiDocumentSchema = CreateProtectedPinInfoSchema();

				foreach (var collectedElement in collections)
				{
					var protectedPinInfo = GetEntityOfProtectedPinInfo(collectedElement, ppiDocumentSchema, out protectedPinInfoField, out entity);
					if (protectedPinInfo != null)
					{
						var ppiObject = GetProtectedPinInfoObject(protectedPinInfo, collectedElement);
						if (ppiObject != null)
							ppiObject.RevitElement = collectedElement;
						protectedElementsList.AddSafeUnique(ppiObject);
					}
				}
				return protectedElementsList;
			}
			return null;
		}

		private static ProtectedPinInfo GetEntityOfProtectedPinInfo(Element element, Schema ppiDocumentSchema, out Field protectedPinInfoField, out Entity entity)
		{
			return MultiCompanyExtensibleStorageHelper<ProtectedPinInfo>.Get(CompanyGuid, element, ppiDocumentSchema, SCHEMA_PROTECTEDPININFO_FIELD_NAME, out protectedPinInfoField, out entity);
		}
        #endregion

        #region GetProtectedPinInfoObject

        /// <summary>
        /// Rebuilds the schema on each call and discards the field and entity outputs.
        /// </summary>
        public static ProtectedPinInfo GetEntityOfProtectedPinInfo(Element element)
		{
			var ppiDocumentSchema = CreateProtectedPinInfoSchema();

			return MultiCompanyExtensibleStorageHelper<ProtectedPinInfo>.Get(CompanyGuid, element, ppiDocumentSchema, SCHEMA_PROTECTEDPININFO_FIELD_NAME, out var protectedPinInfoField, out var entity);
		}

		/// <summary>
		/// Any stored info that can be read marks the element as protected, whatever its
		/// ProtectionMode.
		/// </summary>
		public static bool IsElementProtected(Element element)
		{
			return GetProtectedPinInfoObject(element) != null;
		}

		/// <summary>
		/// Extension method that returns the normalised info, or null when nothing is stored or
		/// normalising throws.
		/// </summary>
		public static ProtectedPinInfo GetProtectedPinInfoObject(this Element element)
		{
			var protectedPinInfo = GetEntityOfProtectedPinInfo(element);
			return GetProtectedPinInfoObject(protectedPinInfo, element);
		}

		private static ProtectedPinInfo GetProtectedPinInfoObject(ProtectedPinInfo storedPinnedInfo, Element element)
		{
			try
			{
				if (storedPinnedInfo is ProtectedPinInfo protectedPinInfo)
				{
					// Fills the RTF field from the plain comment only if the RTF field is blank
					// and no RTF message guid is referenced. For example, comment "Keep" with an
					// empty RTF and no reference yields AdminCommentRtf "Keep".
					if (!string.IsNullOrWhiteSpace(protectedPinInfo?.AdminComment))
					{
						if (string.IsNullOrWhiteSpace(protectedPinInfo?.AdminCommentRtf))
						{
							if (string.IsNullOrWhiteSpace(protectedPinInfo?.RTFReference?.RTFMessageGuid))
							{
								protectedPinInfo.AdminCommentRtf = protectedPinInfo.AdminComment;
							}
						}
					}
					if (protectedPinInfo != null)
					{
						// Identity fields always come from the current element rather than from
						// stored data. The name reads as "element name (id)".
						protectedPinInfo.ElementId = element.Id.GetIdValue();
						protectedPinInfo.ElementGuid = element.UniqueId;
						protectedPinInfo.Name = $"{element.Name} ({element.Id.GetIdValue()})";
					}
					return protectedPinInfo;
				}
			}
			catch { }// No exception log needed because if not can't be converted to protectedPinInfo if there is wrong entity.
			return null;
		}
		#endregion

		#region SetProtectedPinInfoForDocument
		public static void SetProtectedPinInfoForDocument(Document document, ProtectedPinInfo adminPreferencesForUnpin, IEnumerable<Element> selectedElements)
		{
			// All selected elements are written in one transaction, which commits even when the
			// selection is null.
			using (var transaction = new Transaction(document))
			{
				transaction.Start(Resources.Guardian_Transaction_PinProtection);
				var ppiDocumentSchema = CreateProtectedPinInfoSchema();

				if (selectedElements != null)
				{
					foreach (var selectedElement in selectedElements)
					{
						// Only these element kinds are pinned here; the others keep their pin
						// state and just receive the stored info.
						if (selectedElement is View || selectedElement is ViewSchedule || selectedElement is FamilySymbol || selectedElement is GroupType)
							selectedElement.Pinned = true;
						SetProtectedPinInfoObject(selectedElement, ppiDocumentSchema, adminPreferencesForUnpin);
					}
				}
				transaction.Commit();
			}
		}

		/// <summary>
		/// Builds a fresh info object instead of merging with the stored one, so fields not copied
		/// here start at their defaults. DateUTC is set to now and ProtectedBy to the licensed
		/// user. A null preferences object stores an empty ProtectedPinInfo.
		/// </summary>
		private static Entity SetProtectedPinInfoObject(Element selectedElement, Schema ppiDocumentSchema, ProtectedPinInfo adminPreferencesForUnpin)
		{
			GetEntityOfProtectedPinInfo(selectedElement, ppiDocumentSchema, out var field, out var entity);

			var protectedPinInfo = new ProtectedPinInfo();
			if (adminPreferencesForUnpin != null)
			{
				protectedPinInfo.DateUTC = DateTime.UtcNow;
				protectedPinInfo.AdminComment = adminPreferencesForUnpin.AdminComment;
				protectedPinInfo.AdminCommentRtf = adminPreferencesForUnpin.AdminCommentRtf;
				protectedPinInfo.RTFReference = adminPreferencesForUnpin.RTFReference;

				// Same plain-to-RTF fallback as the read path, applied before storing.
				if (!string.IsNullOrWhiteSpace(protectedPinInfo.AdminComment) && string.IsNullOrWhiteSpace(protectedPinInfo.AdminCommentRtf))
				{
					if (string.IsNullOrWhiteSpace(protectedPinInfo.RTFReference?.RTFMessageGuid))
					{
						protectedPinInfo.AdminCommentRtf = protectedPinInfo.AdminComment;
					}
				}
				protectedPinInfo.ProtectedBy = SoapApplication.LicenseInfo?.UserName;
				protectedPinInfo.IsRequireCommentForUnpin = adminPreferencesForUnpin.IsRequireCommentForUnpin;
				protectedPinInfo.IsInstantlyNotifyOnUnpin = adminPreferencesForUnpin.IsInstantlyNotifyOnUnpin;
				protectedPinInfo.ProtectionMode = adminPreferencesForUnpin.ProtectionMode;
			}

			SetEntityOfProtectedPinInfoObject(selectedElement, ppiDocumentSchema, protectedPinInfo, out _, out _);

			return entity;
		}

		/// <summary>
		/// Records the element's current Pinned state and clears IsDeleted, then writes; a null
		/// object is passed on unchanged.
		/// </summary>
		internal static Entity UnpinAndSetProtectedPinInfoObject(Element selectedElement, ProtectedPinInfo protectedPinInfoObject)
		{
			var ppiDocumentSchema = CreateProtectedPinInfoSchema();
			GetEntityOfProtectedPinInfo(selectedElement, ppiDocumentSchema, out var field, out var entity);

			if (protectedPinInfoObject != null)
			{
				protectedPinInfoObject.IsPinned = selectedElement.Pinned;
				protectedPinInfoObject.IsDeleted = false;
			}

			SetEntityOfProtectedPinInfoObject(selectedElement, ppiDocumentSchema, protectedPinInfoObject, out _, out _);

			return entity;
		}

		/// <summary>
		/// Writes the given object as is, with no normalisation.
		/// </summary>
		internal static Entity UpdateAndSetProtectedPinInfoObject(Element selectedElement, ProtectedPinInfo protectedPinInfoObject)
		{
			var ppiDocumentSchema = CreateProtectedPinInfoSchema();
			SetEntityOfProtectedPinInfoObject(selectedElement, ppiDocumentSchema, protectedPinInfoObject, out var field, out var entity);

			return entity;
		}

		private static void SetEntityOfProtectedPinInfoObject(Element selectedElement, Schema schema, ProtectedPinInfo protectedPinInfoObject, out Field field, out Entity entity)
		{
			MultiCompanyExtensibleStorageHelper<ProtectedPinInfo>.Set(CompanyGuid, protectedPinInfoObject, selectedElement, schema, SCHEMA_PROTECTEDPININFO_FIELD_NAME, out field, out entity);
		}
        #endregion

        #region ClearProtectedPinInfoFromDocument
        /// <summary>
        /// Mirrors SetProtectedPinInfoForDocument: it unpins the same element kinds and removes the
        /// stored entry, all within one transaction.
        /// </summary>
        public static void ClearProtectedPinInfoFromDocument(Document document, IEnumerable<Element> selectedElements)
		{
			using (var transaction = new Transaction(document))
			{
				transaction.Start(Resources.Guardian_Transaction_PinProtection);
				if (selectedElements != null)
				{
					var ppiDocumentSchema = CreateProtectedPinInfoSchema();
					foreach (var selectedElement in selectedElements)
					{
						if (selectedElement is View || selectedElement is ViewSchedule || selectedElement is FamilySymbol || selectedElement is GroupType)
							selectedElement.Pinned = false;
						MultiCompanyExtensibleStorageHelper<ProtectedPinInfo>.Remove(CompanyGuid, selectedElement, ppiDocumentSchema, SCHEMA_PROTECTEDPININFO_FIELD_NAME, out var field, out var entity);
					}
				}
				transaction.Commit();
			}
		}

		/// <summary>
		/// Opens no transaction of its own, and a null element does nothing.
		/// </summary>
		public static void ClearProtectedPinInfoFromDocument(Document document, Element selectedElement)
		{
			var ppiDocumentSchema = CreateProtectedPinInfoSchema();

			if (selectedElement != null)
			{
				MultiCompanyExtensibleStorageHelper<ProtectedPinInfo>.Remove(CompanyGuid, selectedElement, ppiDocumentSchema, SCHEMA_PROTECTEDPININFO_FIELD_NAME, out var field, out var entity);
			}
		}
		#endregion

		/// <summary>
		/// Resolves the current selection's ids to elements, dropping ids that no longer resolve.
		/// </summary>
		private static IEnumerable<Element> GetSelectedElementForPins(Document document)
        {
            UIDocument uiDocument = new UIDocument(document);

            if (uiDocument != null)
                return uiDocument.Selection.GetElementIds().Select(x => document.GetElement(x)).Where(x => x != null);

            return null;
        }
        #region CreateProtectedPinInfoSchema

        /// <summary>
        /// Creates a schema for storing information in an Extensible Storage field
        /// </summary>
        /// <returns>
        /// Returns the schema used to store the protected pin information
        /// </returns>
        private static Schema CreateProtectedPinInfoSchema()
        {
            SchemaBuilder builder = new SchemaBuilder(new Guid(Resources.ProtectedPinInfoSchema_SchemaGuid));
            builder.SetApplicationGUID(new Guid(Resources.ProtectedPinInfoSchema_ApplicationGuid));
            // Public access levels let any application read and write entities of this schema.
            builder.SetReadAccessLevel(AccessLevel.Public);
            builder.SetWriteAccessLevel(AccessLevel.Public);
            builder.SetVendorId(Resources.MappingCookieSchema_VendorId);
            // The schema holds only this one string field.
            builder.AddSimpleField(SCHEMA_PROTECTEDPININFO_FIELD_NAME, typeof(string)).SetDocumentation("Protected pins info document identifier");
            builder.SetSchemaName("ProtectedPinInfoIdentifier");
            return builder.Finish();
        }
        #endregion
    }
}
