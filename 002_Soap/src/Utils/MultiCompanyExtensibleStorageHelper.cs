using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Newtonsoft.Json;

namespace Soap.Utils
{
	/// <summary>
	/// Generic helper for storing company-prefixed data in Extensible Storage.
	/// Supports both single company data and multi-company data.
	/// </summary>
	public class MultiCompanyExtensibleStorageHelper<T> where T : class
	{
		/// <summary>
		/// Gets the data for a specific company.
		/// </summary>
		/// <param name="companyGuid">The company GUID</param>
		/// <param name="selectedElement">The Revit element</param>
		/// <param name="schema">The Extensible Storage schema</param>
		/// <param name="fieldName">The field name to read from</param>
		/// <returns>The data for the company, or null if not found</returns>
		public static T Get(
			string companyGuid,
			Element selectedElement,
			Schema schema,
			string fieldName,
			out Field protectedField,
			out Entity entity)
		{
			// The field name must exist in the schema; the field is handed back so callers can
			// write to the same entity without a second lookup.
			protectedField = schema.GetField(fieldName);
			entity = selectedElement.GetEntity(schema);
			// An element with no entity of this schema gets a fresh, unattached entity, so reads
			// fall through to null rather than failing.
			if (entity?.SchemaGUID != schema.GUID)
			{
				entity = new Entity(schema);
			}

			var jsonString = entity.Get<string>(protectedField)?.Trim();
			// An empty JSON object means nothing is stored for any company.
			if (!string.Equals(jsonString, "{}"))
			{
				// A leading brace marks the single-company form, returned regardless of the
				// requested company; anything else is read as a list of (company GUID, data)
				// pairs.
				if (jsonString.StartsWith("{"))
				{
					return SoapCommonUtils.JsonDeserialize<T>(jsonString);
				}
				else
				{
					var list = SoapCommonUtils.JsonDeserialize<List<Tuple<string, T>>>(jsonString);
					if (list == null) return null;

					// Company GUIDs are matched by exact, case-sensitive comparison; the first
					// match wins.
					var tuple = list.FirstOrDefault(x => string.Equals(x.Item1, companyGuid));
					if (tuple == null) return null;

					return tuple.Item2;
				}
			}
			return null;
		}

		/// <summary>
		/// Gets all company data from the field.
		/// </summary>
		/// <returns>List of tuples containing company GUID and data, or null if not found</returns>
		private static List<Tuple<string, T>> GetAll(
			string companyGuid,
			Element element,
			Schema schema,
			string fieldName,
			out Field field,
			out Entity entity)
		{
			field = schema.GetField(fieldName);
			entity = element.GetEntity(schema);
			if (entity?.SchemaGUID != schema.GUID)
			{
				entity = new Entity(schema);
			}

			var jsonString = entity.Get<string>(field)?.Trim();
			// Single-company data is wrapped as a one-item list under the given company GUID, so a
			// later write converts the field to the list form.
			if (jsonString.StartsWith("{"))
			{
				var companyData = SoapCommonUtils.JsonDeserialize<T>(jsonString);
				if (companyData != null)
				{
					return new List<Tuple<string, T>> { new(companyGuid, companyData) };
				}
			}
			else
			{
				return SoapCommonUtils.JsonDeserialize<List<Tuple<string, T>>>(jsonString);
			}
			return null;
		}

		/// <summary>
		/// Sets data for a specific company.
		/// </summary>
		/// <param name="companyGuid">The company GUID</param>
		/// <param name="payload">The data to store</param>
		/// <param name="element">The Revit element</param>
		/// <param name="schema">The Extensible Storage schema</param>
		/// <param name="fieldName">The field name to write to</param>
		/// <param name="field">The Extensible Storage field</param>
		/// <param name="entity">The Extensible Storage entity</param>
		public static void Set(
			string companyGuid,
			T payload,
			Element element,
			Schema schema,
			string fieldName,
			out Field field,
			out Entity entity)
		{
			write(companyGuid, payload, element, schema, fieldName, out field, out entity);
		}

		/// <summary>
		/// With ensureList false, nothing is written when no existing data could be read, so
		/// removing from an empty field leaves the element untouched.
		/// </summary>
		private static void write(string companyGuid, T payload, Element element, Schema schema, string fieldName, out Field field, out Entity entity, bool ensureList = true)
		{
			// Get existing data
			var existingList = GetAll(companyGuid, element, schema, fieldName, out field, out entity);
			if (existingList == null && ensureList)
			{
				existingList = [];
			}

			if (existingList != null)
			{
				// Update or add data for this company
				var existingTuple = existingList?.FirstOrDefault(x => string.Equals(x.Item1, companyGuid));
				if (existingTuple != null)
				{
					// Removing the old pair first keeps at most one entry per company; the updated
					// entry moves to the end of the list.
					existingList.Remove(existingTuple);
				}
				// A null payload only deletes the company's entry, which is how Remove works.
				if (payload != null)
				{
					existingList.Add(new(companyGuid, payload));
				}

				// Serialize back to JSON
				var jsonString = JsonConvert.SerializeObject(existingList);
				entity.Set(field, jsonString);

				// Attaching the entity is what persists the change, so this must run inside an
				// open Revit transaction.
				element.SetEntity(entity);
			}
		}

		/// <summary>
		/// Removes data for a specific company from the stored JSON.
		/// </summary>
		/// <param name="companyGuid">The company GUID to remove</param>
		/// <param name="element">The Revit element</param>
		/// <param name="schema">The Extensible Storage schema</param>
		/// <param name="fieldName">The field name to write to</param>
		/// <param name="field">The Extensible Storage field</param>
		/// <param name="entity">The Extensible Storage entity</param>
		public static void Remove(
			string companyGuid,
			Element element,
			Schema schema,
			string fieldName,
			out Field field,
			out Entity entity)
		{
			// False stops an empty list from being created just to store a removal.
			write(companyGuid, null, element, schema, fieldName, out field, out entity, false);
		}
	}
}
