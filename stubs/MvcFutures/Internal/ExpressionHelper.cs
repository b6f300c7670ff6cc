// Stands in for MVC Futures' Microsoft.Web.Mvc.Internal.ExpressionHelper.
using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Web.Mvc;
using System.Web.Routing;

namespace Microsoft.Web.Mvc.Internal
{
	public static class ExpressionHelper
	{
		/// <summary>
		/// Route values for a call such as c => c.Details(5): the controller's name without its
		/// "Controller" suffix, the action's name and each argument's value under its parameter's name.
		/// </summary>
		public static RouteValueDictionary GetRouteValuesFromExpression<TController>(Expression<Action<TController>> action) where TController : Controller
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			MethodCallExpression call = action.Body as MethodCallExpression;
			if (call == null)
			{
				throw new ArgumentException("The expression must be a call to a method of the controller.", "action");
			}
			string controllerName = typeof(TController).Name;
			if (controllerName.EndsWith("Controller", StringComparison.OrdinalIgnoreCase))
			{
				controllerName = controllerName.Substring(0, controllerName.Length - "Controller".Length);
			}
			var values = new RouteValueDictionary { { "Controller", controllerName }, { "Action", call.Method.Name } };
			ParameterInfo[] parameters = call.Method.GetParameters();
			for (int i = 0; i < parameters.Length; i++)
			{
				object value = Expression.Lambda(call.Arguments[i]).Compile().DynamicInvoke();
				values.Add(parameters[i].Name, value);
			}
			return values;
		}
	}
}
