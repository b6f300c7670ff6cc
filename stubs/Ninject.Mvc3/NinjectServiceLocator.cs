// Stands in for Ninject.Mvc3's NinjectServiceLocator: MVC 3's dependency resolver handing on to a Ninject kernel.
using System;
using System.Collections.Generic;
using System.Web.Mvc;

namespace Ninject.Mvc3
{
    public class NinjectServiceLocator : IDependencyResolver
    {
        private readonly IKernel _kernel;

        public NinjectServiceLocator(IKernel kernel)
        {
            _kernel = kernel;
        }

        /// <summary>
        /// Null for a type the kernel can't resolve (an unbound interface), so MVC uses its default;
        /// an unbound concrete type such as a controller is built with its constructor's services.
        /// </summary>
        public object GetService(Type serviceType)
        {
            return _kernel.TryGet(serviceType);
        }

        public IEnumerable<object> GetServices(Type serviceType)
        {
            return _kernel.GetAll(serviceType);
        }
    }
}
