/*
 * Asynchronously obtains a named parameter's value from an API controller, either as an object of
 * a given type or typed as TData; contravariant TController lets base-controller implementations
 * serve derived controllers.
 */
using HttpPages.Handlers;
using System;
using System.Threading.Tasks;

namespace HttpPages.Models {
    public interface IBMRequestDataAttribute<in TController>
		where TController : BosMonApiControllerBase {
        Task<Object> GetRequestDataAsync(TController controller, Type type, string parameterName );
    }

	/// <summary>
	/// versions for known types (returning TData)
	/// </summary>
	public interface IBMRequestDataAttribute<in TController, TData>
		where TController : BosMonApiControllerBase
		where TData : class {
		Task<TData> GetRequestDataAsync(TController controller, string parameterName);
	}
}
