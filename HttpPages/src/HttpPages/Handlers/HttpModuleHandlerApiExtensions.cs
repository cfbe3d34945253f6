/*
 * Registers the public instance methods of a controller type that carry BmRouteAttribute as
 * request handlers on an HttpModuleHandler, one handler per attribute, under a normalized base
 * path. For each route it builds and compiles an expression tree. The tree creates a controller
 * per request, from the default constructor or a supplied factory, and sets its HttpContext. It
 * fills each parameter from request-data attributes, the request's cancellation token or a default
 * value, then calls the method and turns its return value into a Task that writes the response.
 * The static constructor resolves the reflection handles that those trees call into. If building
 * or adding any route throws, the routes already added by that call are removed before the
 * exception is rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using BosMon.Data.Serialization;
using BosMon.Exceptions;
using HttpPages.Controllers;
using HttpPages.Handlers;
using HttpPages.Models;
using HttpServer;
using HttpServer.Routing;

namespace HttpPages.Handlers
{
    public static class HttpModuleHandlerApiExtensions
    {
        /// <summary>
        /// Reflection handles resolved once in the static constructor and embedded as call targets
        /// in every compiled route delegate.
        /// </summary>
        private static readonly System.Reflection.MethodInfo MethodInfoInitializeControllerMethod;
        private static readonly System.Reflection.MethodInfo MethodInfoWaitForTask;
        private static readonly System.Reflection.MethodInfo MethodInfoWaitForTaskObject;
        private static readonly System.Reflection.MethodInfo MethodInfoHandleTaskResult;
        private static readonly System.Reflection.MethodInfo MethodInfoHandleObjectResult;
        private static readonly System.Reflection.MethodInfo MethodInfoRespondSerialized;
        private static readonly System.Reflection.MethodInfo MethodInfoWaitForTaskDisposable;
        private static readonly System.Reflection.MethodInfo MethodInfoParameterValuesMissing;

        static HttpModuleHandlerApiExtensions()
        {
            const BindingFlags statics = BindingFlags.NonPublic | BindingFlags.Static;
            Type self = typeof(HttpModuleHandlerApiExtensions), controller = typeof(BosMonApiControllerBase);
            // GetSetMethod(true) returns the setter even when it is not public, so generated code
            // can assign the request context to a new controller.
            MethodInfoInitializeControllerMethod = controller.GetProperty(nameof(BosMonApiControllerBase.HttpContext)).GetSetMethod(true);
            MethodInfoWaitForTask = self.GetMethod(nameof(WaitForTask), statics);
            MethodInfoWaitForTaskObject = self.GetMethod(nameof(WaitForTaskObject), statics);
            MethodInfoHandleTaskResult = controller.GetMethod(nameof(BosMonApiControllerBase.RespondAsyncTask));
            // The explicit parameter types select the (object, string, CancellationToken)
            // signature of RespondAsync, which is used for results that are neither void nor Task.
            MethodInfoHandleObjectResult = controller.GetMethod(nameof(BosMonApiControllerBase.RespondAsync), new[] { typeof(object), typeof(string), typeof(CancellationToken) });
            MethodInfoRespondSerialized = self.GetMethod(nameof(RespondSerializedAsync), statics);
            MethodInfoWaitForTaskDisposable = self.GetMethod(nameof(WaitForTaskDisposable), statics);
            MethodInfoParameterValuesMissing = self.GetMethod(nameof(CheckIfParameterValuesIsMissing), statics);
        }

        /// <summary>Add all the methods that are marked with <see cref="BmRouteAttribute"/> attribute to the <see cref="IBosMonHttpRequestEventProvider"/>.</summary>
        /// <typeparam name="TController">The controller type.</typeparam>
        /// <param name="httpModuleHandler">The module handler.</param>
        /// <param name="path">The path used to invoke all the controllers methods.</param>
        /// <returns>The added request event handlers were added to the module handler.</returns>
        public static KeyValuePair<BmHttpVerbs, string>[] Add<TController>(this HttpModuleHandler httpModuleHandler, string path) where TController : BosMonApiControllerBase, new()
        {
            // The new() constraint guarantees a parameterless constructor at compile time, and the
            // Type overload looks it up again through reflection.
            return httpModuleHandler.Add(path, typeof(TController));
        }

        /// <summary>Add all the methods that are marked with <see cref="BmRouteAttribute"/> attribute to the <see cref="IBosMonHttpRequestEventProvider"/>.</summary>
        /// <param name="httpModuleHandler">The module handler.</param>
        /// <param name="path">The path used to invoke all the controllers methods.</param>
        /// <param name="factory">The method that provides an instance of the controller for each callback. The result is always used.</param>
        /// <returns>The added request event handlers were added to the module handler.</returns>
        public static KeyValuePair<BmHttpVerbs, string>[] Add<TController>(this HttpModuleHandler httpModuleHandler, string path, Func<TController> factory) where TController : BosMonApiControllerBase
        {
            // Func<TController> is passed as Func<BosMonApiControllerBase> through delegate
            // covariance, which works because TController is constrained to a reference type
            // deriving from the base class.
            return httpModuleHandler.Add(path, typeof(TController), factory);
        }

        /// <summary>Add all the methods that are marked with <see cref="BmRouteAttribute"/> attribute to the <see cref="IBosMonHttpRequestEventProvider"/>.</summary>
        /// <param name="httpModuleHandler">The module handler.</param>
        /// <param name="path">The path used to invoke all the controllers methods.</param>
        /// <param name="controllerType">The controller type.</param>
        /// <returns>The added request event handlers were added to the module handler.</returns>
        public static KeyValuePair<BmHttpVerbs, string>[] Add(this HttpModuleHandler httpModuleHandler, string path, Type controllerType)
        {
            if (path == null)
                throw new BosMonArgumentNullException(nameof(path));

            if (controllerType == null)
                throw new BosMonArgumentNullException(nameof(controllerType));

            // GetConstructors returns only public constructors, so a type whose parameterless
            // constructor is not public is rejected here.
            var constructor = controllerType.GetConstructors().FirstOrDefault(by => by.GetParameters().Length == 0);
            if(constructor == null)
                throw new BosMonArgumentException("The type " + controllerType.FullName + " does not have a default constructor.");

            // Expression.New is evaluated inside each compiled handler, so every request gets a
            // fresh controller instance.
            var addedKeyValuePairs = Add(httpModuleHandler, path, controllerType, Expression.New(constructor));

            // An empty list means the type has no public instance method with a route attribute,
            // which is treated as a caller error.
            if (addedKeyValuePairs.Count == 0)
                throw new BosMonArgumentException("There were not any methods in type " + controllerType.Name + " that defined an IBmPageRequestAttribute.");

            return addedKeyValuePairs.ToArray();
        }

        /// <summary>Add all the methods that are marked with <see cref="BmRouteAttribute"/> attribute to the <see cref="IBosMonHttpRequestEventProvider"/>.</summary>
        /// <param name="httpModuleHandler">The module handler.</param>
        /// <param name="path">The path used to invoke all the controllers methods.</param>
        /// <param name="controllerType">The controller type.</param>
        /// <param name="factory">The method that provides an instance of the controller for each callback. The result is always used.</param>
        /// <returns>The added request event handlers were added to the module handler.</returns>
        public static KeyValuePair<BmHttpVerbs, string>[] Add(this HttpModuleHandler httpModuleHandler, string path, Type controllerType, Func<BosMonApiControllerBase> factory)
        {
            if (path == null)
                throw new BosMonArgumentNullException(nameof(path));

            if (controllerType == null)
                throw new BosMonArgumentNullException(nameof(controllerType));

            if (factory == null)
                throw new BosMonArgumentNullException(nameof(factory));

            // The check accepts assignability in either direction. A factory declared to return a
            // base type passes here, and the Convert below then casts at run time, throwing
            // InvalidCastException if the produced instance is not of controllerType.
            var returnType = factory.Method.ReturnType;
            if (!controllerType.IsAssignableFrom(returnType) && !returnType.IsAssignableFrom(controllerType))
                throw new BosMonArgumentException("The result of the method " + factory.Method.Name + " (" + returnType.FullName + ") was different then expected (" + controllerType.FullName + ") and could not be assigned.");

            // The factory delegate is embedded as a constant and invoked once per request, and its
            // result is cast to controllerType so the method calls bind to that type.
            var expression = Expression.Convert(Expression.Invoke(Expression.Constant(factory)), controllerType);

            var addedKeyValuePairs = Add(httpModuleHandler, path, controllerType, expression);

            if (addedKeyValuePairs.Count == 0)
                throw new BosMonArgumentException("There were not any methods in type " + controllerType.Name + " that defined an IBmPageRequestAttribute.");

            return addedKeyValuePairs.ToArray();
        }

        /// <summary>
        /// Shared worker for both public Add overloads: constructor is any expression that yields a
        /// controller instance, and the returned list holds only routes that were successfully
        /// added.
        /// </summary>
        private static List<KeyValuePair<BmHttpVerbs, string>> Add(HttpModuleHandler httpModuleHandler, string path, Type type, Expression constructor)
        {
            var addedKeyValuePairs = new List<KeyValuePair<BmHttpVerbs, string>>();

            // Includes inherited public methods. Open generic methods are skipped because they
            // cannot be called without type arguments.
            var methods = type.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).Where(by => !by.ContainsGenericParameters);
            // Normalizes the base path to start and end with a slash. For example, "api" becomes
            // "api/" and then "/api/", so a route "items" yields "/api/items".
            if (!path.EndsWith("/", StringComparison.CurrentCulture))
                path = path + "/";
            if (!path.StartsWith("/", StringComparison.CurrentCulture))
                path = "/" + path;

            try
            {
                foreach (var method in methods)
                {
                    var attributesInMethod = method.GetCustomAttributes().OfType<BmRouteAttribute>().ToArray();
                    // Do not bother with methods that are not called via api.
                    if (attributesInMethod.Length < 1)
                        continue;

                    // Each attribute can have a different verb and path.
                    foreach (var attribute in attributesInMethod)
                    {
                        // Create a lambda expression that takes a context, verb, url and paramters and calls the method.
                        var lambda = CreateMethodCallLambda(httpModuleHandler, constructor, method);

                        // Any exception from the controller method propagates to the caller of the
                        // handler. When the returned task completes normally, the handler reports
                        // OK.
                        var requestHandler = new BosMonHttpRequestEventHandlerAsync(async (context, cancellationToken) =>
                        {
                            await lambda(context, cancellationToken).ConfigureAwait(false);
                            return HttpStatusCode.OK;
                        } );

                        var routePath = path + attribute.Route;

                        httpModuleHandler.Add(routePath, attribute.Verb, requestHandler);
                        // Recorded only after the module handler accepted the route, so the
                        // rollback below removes only entries that were actually added.
                        addedKeyValuePairs.Add(new KeyValuePair<BmHttpVerbs, string>(attribute.Verb, routePath));
                    }
                }
            }
            catch
            { // Remove any API that was added.
                // Each pair stores the verb as Key and the full route path as Value, matching the
                // argument order of Remove.
                foreach (var keyValuePair in addedKeyValuePairs)
                {
                    httpModuleHandler.Remove(keyValuePair.Value, keyValuePair.Key);
                }

                // A bare throw rethrows the original exception with its stack trace intact.
                throw; // Finally the exception will be rethrown.
            }

            return addedKeyValuePairs;
        }

        /// <summary>
        /// The compiled delegate runs these steps in order: Controller = constructor;
        /// Controller.HttpContext = Context; then it returns a Task derived from
        /// Controller.Method(arguments...). Argument expressions are evaluated during the call,
        /// after the context has been set.
        /// </summary>
        private static Func<IBosMonHttpListenerContext, CancellationToken, Task> CreateMethodCallLambda(HttpModuleHandler httpModuleHandler, Expression constructor, System.Reflection.MethodInfo method)
        {
            // Instance used for method call and result handling.
            var instance = method.ReflectedType;
            var instanceVariableExpression = Expression.Variable(instance, "Controller");

            var contextParameterExpression = Expression.Parameter(typeof(IBosMonHttpListenerContext), "Context");
            var tokenParameterExpression = Expression.Parameter(typeof(CancellationToken), "CancellationToken");

            var variables = new List<ParameterExpression>();
            variables.Add(instanceVariableExpression);
            // The block's result is the Task carried by Expression.Return to this label. A typed
            // label also requires a default value, which is supplied where the label is placed.
            var returnLabelTarget = Expression.Label(typeof(Task));
            var expressions = new List<Expression>();

            // Handling parameters
            var parameters = method.GetParameters();
            int parameterCount = parameters.Length;
            var conversionExpressions = new List<Expression>();
            // Each branch of this loop either adds exactly one argument expression, skips ahead
            // with continue after adding one, or throws. conversionExpressions therefore matches
            // the method's parameters in order.
            for (int i = 0; i < parameterCount; i++)
            {
                var parameter = parameters[i];
                var parameterType = parameter.ParameterType;
                bool attributeConversionFailed = false;

                // Figure out the convesion type (attribute data with context parameter or just object/function parameter).
                List<(Attribute, Type)> attributesWithIBmRequestData = parameter.GetCustomAttributes<Attribute>()
                .Aggregate(new List<(Attribute, Type)>(),
                (listToPopulate, buggy) =>
                {
                    var attributeType = buggy.GetType();
                    var interfaces = attributeType.GetInterfaces();
                    listToPopulate.AddRange(interfaces.Where(by => by.IsConstructedGenericType && by.GetGenericTypeDefinition() == typeof(IBMRequestDataAttribute<,>))
                    .Select(by => (buggy, by)));
                    return listToPopulate;
                });
                
                // Try to find a conversion type with context.
                if (attributesWithIBmRequestData.Count > 0)
                {
                    // Picks the first pair whose first type argument accepts the controller type
                    // and whose produced type fits the parameter. For example,
                    // IBMRequestDataAttribute<BosMonApiControllerBase, int> matches an int
                    // parameter on any controller.
                    var attribute = attributesWithIBmRequestData.FirstOrDefault(by => by.Item2.GenericTypeArguments[0].IsAssignableFrom(instance) 
                    && parameterType.IsAssignableFrom(by.Item2.GenericTypeArguments[1]));

                    // FirstOrDefault on a value tuple yields (null, null) when nothing matches, so
                    // a null Item1 means no match.
                    if (attribute.Item1 != null)
                    {
                        var type = attribute.Item2;

                        var methodBmPageIndex = Expression.Call(Expression.Constant(attribute.Item1), type.GetMethod("GetRequestDataAsync"), instanceVariableExpression, Expression.Constant(parameter.Name));
                        // WaitForTask blocks until the attribute's task completes, so the argument
                        // becomes a plain value of the produced type.
                        methodBmPageIndex = Expression.Call(MethodInfoWaitForTask.MakeGenericMethod(type.GenericTypeArguments[1]), methodBmPageIndex);
                        conversionExpressions.Add(CreateDefaultValueCheckExpression(attribute.Item1, parameter, parameterType, instanceVariableExpression, methodBmPageIndex));
                        continue;
                    }
                    else
                        attributeConversionFailed = true;
                }

                // Try to find a conversion type but with out context.
                attributesWithIBmRequestData = parameter.GetCustomAttributes<Attribute>()
                .Aggregate(new List<(Attribute, Type)>(),
                (listToPopulate, buggy) =>
                {
                    var attributeType = buggy.GetType();
                    var interfaces = attributeType.GetInterfaces();
                    listToPopulate.AddRange(interfaces.Where(by => by.IsConstructedGenericType && by.GetGenericTypeDefinition() == typeof(IBMRequestDataAttribute<>))
                    .Select(by => (buggy, by)));
                    return listToPopulate;
                });
                
                if (attributesWithIBmRequestData.Count > 0)
                {
                    // Only the controller type is matched here. The value's type is checked at run
                    // time by WaitForTaskObject.
                    var attribute = attributesWithIBmRequestData.FirstOrDefault(by => by.Item2.GenericTypeArguments[0].IsAssignableFrom(instance));

                    if (attribute.Item1 != null)
                    {
                        var type = attribute.Item2;

                        var methodBmPageIndex = Expression.Call(Expression.Constant(attribute.Item1), type.GetMethod("GetRequestDataAsync"), instanceVariableExpression, Expression.Constant(parameterType), Expression.Constant(parameter.Name));
                        // The attribute returns Task<object>. WaitForTaskObject blocks on it and
                        // casts the result to the parameter type, naming the parameter in any cast
                        // error.
                        methodBmPageIndex = Expression.Call(MethodInfoWaitForTaskObject.MakeGenericMethod(parameterType), Expression.Constant(parameter.Name), methodBmPageIndex);

                        conversionExpressions.Add(CreateDefaultValueCheckExpression(attribute.Item1, parameter, parameterType, instanceVariableExpression, methodBmPageIndex));
                        continue;
                    }
                    else
                        attributeConversionFailed = true;
                }

                // Thrown while routes are being registered, so the catch in the private Add
                // removes routes already added in this call.
                if (attributeConversionFailed)
                    throw new BosMonInternalException("Parameter " + parameter.Name + " is marked with an attribute for conversion for \"" + instance.Name + "\", but \"" + method.Name + "\" could not convert it.");
                else if(parameterType == typeof(CancellationToken))
                {
                    // A CancellationToken parameter receives the token passed to the compiled
                    // delegate for the request.
                    conversionExpressions.Add(tokenParameterExpression);
                }
                else
                {
                    // Use default value or just default value instead of null trying to convert it to the proper type.
                    conversionExpressions.Add(parameter.HasDefaultValue && parameter.DefaultValue != null ? Expression.Constant(parameter.DefaultValue, parameterType) : Expression.Default(parameterType));
                }
            }

            // The controller must exist and have its HttpContext set before the call, because
            // attribute lookups receive the controller and read request data through it.
            expressions.Add(Expression.Assign(instanceVariableExpression, constructor));
            expressions.Add(Expression.Call(instanceVariableExpression, MethodInfoInitializeControllerMethod, contextParameterExpression));

            Expression returnExpression = Expression.Call(instanceVariableExpression, method, conversionExpressions);

            var returnType = method.ReturnType;
            // A Task is returned as is. A void method yields a completed task after the call.
            // Task<T> is passed to RespondAsyncTask<T>. Any other value is boxed and passed to
            // RespondAsync, in both cases under the name "result".
            if (returnType != typeof(Task))
            {
                if (returnType == typeof(void))
                {
                    returnExpression = Expression.Block(typeof(Task), returnExpression, Expression.Constant(Task.CompletedTask));
                }
                else if (HandleTaskWithArguments(returnType, out Type taskType))
                {
                    returnExpression = Expression.Call(instanceVariableExpression, MethodInfoHandleTaskResult.MakeGenericMethod(taskType), returnExpression, Expression.Constant("result"), tokenParameterExpression);
                }
                else
                {
                    returnExpression = Expression.Call(instanceVariableExpression, MethodInfoHandleObjectResult, Expression.Convert(returnExpression, typeof(object)), Expression.Constant("result"), tokenParameterExpression);
                }
            }

            var returnExpressionExpression = Expression.Return(returnLabelTarget, returnExpression);

            // For disposable controllers, the response expression is wrapped in a Func<Task>.
            // Because WaitForTaskDisposable invokes it inside an async method, the controller is
            // disposed after the task finishes. This also happens when the method call or an
            // argument lookup throws synchronously.
            if (typeof(IDisposable).IsAssignableFrom(instance))
            {
                returnExpressionExpression = Expression.Return(returnLabelTarget, Expression.Call(MethodInfoWaitForTaskDisposable, Expression.Lambda<Func<Task>>(returnExpression), Expression.TypeAs(instanceVariableExpression, typeof(IDisposable))));
            }

            expressions.Add(returnExpressionExpression);
            expressions.Add(Expression.Label(returnLabelTarget, Expression.Constant(Task.FromResult(false))));

            // Compiled once per route at registration, so requests run compiled code rather than
            // reflection calls.
            return Expression.Lambda<Func<IBosMonHttpListenerContext, CancellationToken, Task>>(Expression.Block(variables, expressions), contextParameterExpression, tokenParameterExpression).Compile();
        }

        /// <summary>
        /// Blocks the calling thread until the task completes. GetResult rethrows the task's
        /// exception directly rather than wrapped in an AggregateException.
        /// </summary>
        private static T WaitForTask<T>(Task<T> task)
        {
            return task.ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Treats a null result from GetValues for the attribute's field name as the query field
        /// being absent.
        /// </summary>
        private static bool CheckIfParameterValuesIsMissing(BmQueryFieldAttribute paramValue, BosMonApiControllerBase controller)
        {
            return controller.HttpContext.QueryString.GetValues(paramValue.FieldName) == null;
        }

        /// <summary>
        /// Only a BmQueryFieldAttribute parameter that does not demand BadRequestIfMissing and has
        /// a non-null default gets a fallback. For example, page = 1 with no "page" field in the
        /// query string receives 1, and the attribute's lookup is never evaluated.
        /// </summary>
        private static Expression CreateDefaultValueCheckExpression(Attribute attribute, System.Reflection.ParameterInfo parameter, System.Type parameterType, Expression instanceVariableExpression, Expression methodBmPageIndex)
        {
            var paramAttribute = attribute as BmQueryFieldAttribute;
            if (paramAttribute == null || paramAttribute.BadRequestIfMissing || !parameter.HasDefaultValue || parameter.DefaultValue == null)
                return methodBmPageIndex;

            // Both branches of Expression.Condition must have the same type, so the fetched value
            // is converted to the parameter type when it differs.
            if (methodBmPageIndex.Type != parameterType)
                methodBmPageIndex = Expression.Convert(methodBmPageIndex, parameterType);

            // The controller variable is converted to the base class because
            // CheckIfParameterValuesIsMissing takes BosMonApiControllerBase.
            return Expression.Condition(Expression.Call(MethodInfoParameterValuesMissing, Expression.Constant(paramAttribute), Expression.Convert(instanceVariableExpression, typeof(BosMonApiControllerBase))), Expression.Constant(parameter.DefaultValue, parameterType), methodBmPageIndex);
        }

        /// <summary>
        /// Disposes the controller once the response task completes, whether it succeeds, faults or
        /// is canceled. The returned task reflects the outcome of the original work.
        /// </summary>
        private static Task WaitForTaskDisposable(Func<Task> func, IDisposable disposable)
        {
            return Task_CompleteWithDisposable(func, disposable);

            async Task Task_CompleteWithDisposable(Func<Task> taskFunc, IDisposable disposableInstance)
            {
                try
                {
                    await taskFunc().ConfigureAwait(false);
                }
                finally
                {
                    disposableInstance.Dispose();
                }
            }
        }

        /// <summary>
        /// Blocks on the attribute's untyped result and narrows it to T.
        /// </summary>
        private static T WaitForTaskObject<T>(string parameterName, Task<object> task)
        {
            var value = task.ConfigureAwait(false).GetAwaiter().GetResult();
            // A null value becomes default(T) for reference and Nullable<T> types. For a plain
            // value type such as int there is no valid null, so the cast error is thrown instead.
            // For int?, null is returned.
            if(value == null)
            {
                var underlyingType = Nullable.GetUnderlyingType(typeof(T));
                if(typeof(T).IsValueType && underlyingType == null)
                    throw new InvalidCastException("Could not convert null to value type " + typeof(T).FullName + " for parameter " + parameterName + ".");

                return default(T);
            }
            else if(value is T valueAsT)
            {
                return valueAsT;
            }
            else
                throw new InvalidCastException("Could not convert from " + value.GetType().FullName + " to type " + typeof(T).FullName + " for parameter " + parameterName + ".");
        }

        /// <summary>
        /// Reports whether the type is exactly a closed Task&lt;T&gt; and outputs T. For example,
        /// Task&lt;string&gt; gives true with string. Any other type gives false and a null
        /// taskType, and the caller then sends the value as a plain object.
        /// </summary>
        private static bool HandleTaskWithArguments(Type type, out Type taskType)
        {
            taskType = null;

            // We can only convert if the value type are of this one.
            if (!type.IsConstructedGenericType)
                return false;

            if (type.GetGenericTypeDefinition() != typeof(Task<>))
                return false;

            taskType = type.GetGenericArguments()[0];

            return true;
        }

        /// <summary>
        /// Sends the serializable through the controller's RespondAsync under the name "result",
        /// with a default token that cannot be canceled.
        /// </summary>
        private static async Task RespondSerializedAsync<TResult>(BosMonApiControllerBase controller, IBosMonSerializable serializable)
        {
            await controller.RespondAsync(serializable, "result", default(CancellationToken)).ConfigureAwait(false);
        }
    }
}
