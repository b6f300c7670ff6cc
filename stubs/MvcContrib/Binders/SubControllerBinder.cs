// Stands in for MvcContrib's SubControllerBinder: an action parameter of a SubController type gets a new instance.
using System;
using System.Web.Mvc;

namespace MvcContrib.Binders
{
    public class SubControllerBinder : DefaultModelBinder
    {
        public override object BindModel(ControllerContext controllerContext, ModelBindingContext bindingContext)
        {
            if (typeof(SubController).IsAssignableFrom(bindingContext.ModelType))
                return Activator.CreateInstance(bindingContext.ModelType);
            return base.BindModel(controllerContext, bindingContext);
        }
    }
}
