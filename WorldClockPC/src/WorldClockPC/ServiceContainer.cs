using System;
using System.Collections.Generic;
using System.Linq;

namespace WorldClockPC
{
    /// <summary>
    /// A container class that will store global services, since XNA isn't the full service provider on the PC.
    /// </summary>
    public class ServiceContainer : IServiceProvider
    {
        /// <summary>
        /// Adds a service to the serviceContainer.
        /// </summary>
        /// <typeparam name="T">The Service Type to add to the container.</typeparam>
        /// <param name="service">The service to add to the container.</param>
        public void AddService<T>(T service)
        {
            // Keyed by the static type T, not the runtime type of service. Adding the same T twice
            // throws ArgumentException.
            services.Add(typeof(T), service);
        }

        /// <summary>
        /// Method to get a service from the service container.
        /// </summary>
        /// <param name="serviceType">The service we want to get from the service container.</param>
        public object GetService(Type serviceType)
        {
            object service;
            // An unregistered type returns null.
            services.TryGetValue(serviceType, out service);
            return service;
        }
    
        //The services that are stored.
        Dictionary<Type, object> services = new Dictionary<Type, object>();
    }
}
