/*
 * Attributes that supply a controller action parameter's value from the request query: BmQueryData
 * supplies the whole query collection, and BmQueryField supplies a single named query parameter.
 * BmQueryField serves string, string[] and arbitrary typed parameters through explicit interface
 * implementations. Each of the three throws an HTTP 400 when the field is absent and the attribute
 * was built with badRequestIfMissing.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using BosMon.Utils;
using HttpPages.Models;
using HttpServer;
using HttpServer.Exceptions;

namespace HttpPages.Handlers
{
	/// <summary>
	/// Parameter source = all query parameters.
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter)]
	public sealed class BmQueryDataAttribute : Attribute, IBMRequestDataAttribute<BosMonApiControllerBase, NameValueCollection>
	{

		public Task<NameValueCollection> GetRequestDataAsync(BosMonApiControllerBase controller, string parameterName)
		{
			// parameterName is unused, so every parameter marked this way receives the same query
			// collection.
			return Task.FromResult(controller.HttpContext.QueryString);
		}
	}

	/// <summary>
	/// Parameter source = named query parameter.
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter)]
	public sealed class BmQueryFieldAttribute : Attribute, IBMRequestDataAttribute<BosMonApiControllerBase, string>, IBMRequestDataAttribute<BosMonApiControllerBase, string[]>, IBMRequestDataAttribute<BosMonApiControllerBase>
	{
		// Init
		// ====
		private readonly string FName;
		private readonly bool Missing;

		public BmQueryFieldAttribute(string fieldName, bool badRequestIfMissing)
		{
			Missing = badRequestIfMissing;
			FName = fieldName;
		}


		// Properties
		// ==========
		public string FieldName => FName;
		public bool BadRequestIfMissing => Missing;

		// Methods
		// =======
		Task<string> IBMRequestDataAttribute<BosMonApiControllerBase, string>.GetRequestDataAsync(BosMonApiControllerBase controller, string parameterName)
		{
			NameValueCollection query = controller.HttpContext.QueryString;
			string name = FieldName;

			// Only a null from GetValues counts as missing; when the field may be absent, null is
			// returned instead.
			if (query.GetValues(name) == null && BadRequestIfMissing)
				throw new HttpException(HttpStatusCode.BadRequest, $"The query `{name}` was missing.");

			// Repeated keys resolve to the last occurrence, e.g. ?n=1&n=2 yields "2".
			return Task.FromResult(query.GetValues(name)?.LastOrDefault());
		}

		Task<string[]> IBMRequestDataAttribute<BosMonApiControllerBase, string[]>.GetRequestDataAsync(BosMonApiControllerBase controller, string parameterName)
		{
			NameValueCollection query = controller.HttpContext.QueryString;
			string name = FieldName;

			if (query.GetValues(name) == null && BadRequestIfMissing)
				throw new HttpException(HttpStatusCode.BadRequest, $"The query `{name}` was missing.");

			// A missing field yields an empty array rather than null when absence is allowed.
			return Task.FromResult(query.GetValues(name) ?? Array.Empty<string>());
		}
		Task<object> IBMRequestDataAttribute<BosMonApiControllerBase>.GetRequestDataAsync(BosMonApiControllerBase controller, Type type, string parameterName)
		{
			string name = FieldName;

			string[] allValues = controller.HttpContext.QueryString.GetValues(name);

			if (allValues == null)
			{
				if (BadRequestIfMissing)
					throw new HttpException(HttpStatusCode.BadRequest, $"The query `{name}` was missing.");
			}

			// Arrays convert all values at once, while any other type converts only the last
			// value.
			if (type.IsArray)
			{
				string[] value = controller.HttpContext.QueryString.GetValues(name) ?? Array.Empty<string>();

				// A conversion failure is reported with the element type's name.
				if (!Converter.TryConvertTo(type, value, out object convertedValue))
					throw new HttpException(HttpStatusCode.BadRequest, $"The query `{name}` could not be converted to `{type.GetElementType().Name}`.");

				return Task.FromResult(convertedValue);
			}
			else
			{
				string value = controller.HttpContext.QueryString.GetValues(name)?.LastOrDefault();

				if (value == null)
					return Task.FromResult(type.IsValueType ? Activator.CreateInstance(type) : null);

				if (!Converter.TryConvertTo(type, value, out object convertedValue))
					throw new HttpException(HttpStatusCode.BadRequest, $"The query `{name}` could not be converted to `{type.Name}`.");

				return Task.FromResult(convertedValue);
			}
		}
	}
}
