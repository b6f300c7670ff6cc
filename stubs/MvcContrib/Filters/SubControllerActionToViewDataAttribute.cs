// Stands in for MvcContrib's SubControllerActionToViewDataAttribute (sub-controllers run after the action, rendered by the view).
using System;
using System.Linq;
using System.Web.Mvc;
using System.Web.Routing;

namespace MvcContrib.Filters
{
    // After the action, runs each SubController parameter's action (its class name without "SubController") with the
    // request's values, and puts into ViewData, under the parameter's name, an Action that renders its result where the view calls it.
    public class SubControllerActionToViewDataAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            foreach (var parameter in filterContext.ActionParameters.Where(p => p.Value is SubController))
                filterContext.Controller.ViewData[parameter.Key] = parameter.Value;
        }

        public override void OnActionExecuted(ActionExecutedContext filterContext)
        {
            if (filterContext.Exception != null) return;
            var viewData = filterContext.Controller.ViewData;
            foreach (var entry in viewData.Where(e => e.Value is SubController).ToList())
            {
                var subController = (SubController)entry.Value;
                var actionName = subController.GetType().Name.Replace("SubController", "");
                var routeData = new RouteData(filterContext.RouteData.Route, filterContext.RouteData.RouteHandler);
                foreach (var value in filterContext.RouteData.Values) routeData.Values[value.Key] = value.Value;
                routeData.Values["action"] = actionName;
                var context = subController.ControllerContext = new ControllerContext(filterContext.HttpContext, routeData, subController);
                var invoker = new ResultKeepingInvoker();
                if (!invoker.InvokeAction(context, actionName)) throw new InvalidOperationException("No action " + actionName + " on " + subController.GetType());
                Action render = () => invoker.Result.ExecuteResult(context);
                viewData[entry.Key] = render;
            }
        }

        // Runs the action and its filters, keeping the result for the view to render.
        class ResultKeepingInvoker : ControllerActionInvoker
        {
            public ActionResult Result;

            protected override void InvokeActionResult(ControllerContext controllerContext, ActionResult actionResult)
            {
                Result = actionResult;
            }
        }
    }
}
