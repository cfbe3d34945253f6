namespace HttpServer.Routing
{
    using System;

    /// <summary>
    /// Decorates a method that implements an EmbedIO route to be called when a HTTP method (verb)
    /// is called targeting a specified route.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = true)]
    public class BmRouteAttribute : Attribute
    {
        /// <summary>
        /// Verb and matcher are readonly; AllowMultiple lets one method carry several of these
        /// attributes, each pairing its own verb with its own route.
        /// </summary>
        private readonly BmHttpVerbs _verb;

        private readonly BmRouteMatcher _matcher;

        /// <summary>
        /// Initializes a new instance of the <see cref="BmRouteAttribute"/> class.
        /// </summary>
        /// <param name="verb">The HTTP verb to match.</param>
        /// <param name="route">The route to match.</param>
        /// <param name="isBaseRoute">if set to <c>true</c> [is base route].</param>
        public BmRouteAttribute(BmHttpVerbs verb, string route, bool isBaseRoute = false)
        {
            // The route is parsed here, in the constructor, so a malformed route pattern fails
            // when the attribute is instantiated (for example when reflection reads it), not when
            // a request arrives.
            _matcher = BmRouteMatcher.Parse(route, isBaseRoute);
            _verb = verb;
        }

        /// <summary>
        /// Gets the HTTP verb to match.
        /// </summary>
        public BmHttpVerbs Verb => _verb;

        /// <summary>
        /// Gets the route matcher for this route.
        /// </summary>
        public BmRouteMatcher Matcher => _matcher;

        /// <summary>
        /// Gets the route to match.
        /// </summary>
        public string Route => Matcher.Route;
    }
}
