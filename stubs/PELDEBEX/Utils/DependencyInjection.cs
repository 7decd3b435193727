// Stand-in for the host's service locator (PELDEBEX.Utils.DependencyInjection). The host sets
// ServiceProvider from its container (e.g. Autofac's, through ServiceProviderAdapter).
using System;

namespace PELDEBEX.Utils.DependencyInjection
{
    public static class ApplicationDependencyInjection
    {
        public static IApplicationServiceProvider ServiceProvider { get; set; }
    }

    /// <summary>A service provider with a typed lookup (null when the service is not there).</summary>
    public interface IApplicationServiceProvider : IServiceProvider
    {
        T GetService<T>();
    }

    public sealed class ServiceProviderAdapter : IApplicationServiceProvider
    {
        private readonly Func<Type, object> resolve;

        public ServiceProviderAdapter(Func<Type, object> resolve) { this.resolve = resolve; }
        public ServiceProviderAdapter(IServiceProvider provider) : this(provider.GetService) { }

        public object GetService(Type serviceType) => resolve(serviceType);
        public T GetService<T>() => (T)GetService(typeof(T));
    }
}
