/*
 * Registers an options configuration for TOptions that builds JSON serializer settings from those
 * options and passes them to JsonBotAPI.Configure.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Telegram.Bot;

internal static class JsonBotOptionsExtensions {
	public static IServiceCollection ConfigureJsonBotOptions<TOptions>(this IServiceCollection services, Func<TOptions, System.Text.Json.JsonSerializerOptions> serializerOptionsFactory)
						where TOptions : class {
		// The delegate runs when the options instance is built, not at registration.
		return OptionsServiceCollectionExtensions.Configure<TOptions>(services, delegate (TOptions options) {
			JsonBotAPI.Configure(serializerOptionsFactory(options));
		});
	}
}
