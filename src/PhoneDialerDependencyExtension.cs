/*
 * Registers the soft-phone and dialer services in an Autofac container builder and returns the
 * same builder so calls can be chained. Each type is exposed only through the interfaces it
 * implements, so it cannot be resolved by its concrete class. Each is a single instance, so every
 * resolution within a container returns one shared object.
 */
using Autofac;

namespace PELDEBEX.Client.Phone.Dialer;

public static class PhoneDialerDependencyExtension
{
    public static ContainerBuilder AddPhoneDialerDependency(this ContainerBuilder containerBuilder)
    {
        containerBuilder.RegisterType<SocketAddressService>().AsImplementedInterfaces().SingleInstance();
        containerBuilder.RegisterType<SocketConnectionService>().AsImplementedInterfaces().SingleInstance();
        containerBuilder.RegisterType<SoftPhoneConfigService>().AsImplementedInterfaces().SingleInstance();
        containerBuilder.RegisterType<SoftPhoneFactory>().AsImplementedInterfaces().SingleInstance();
        containerBuilder.RegisterType<SoftPhoneProvider>().AsImplementedInterfaces().SingleInstance();
        containerBuilder.RegisterType<SoftPhoneService>().AsImplementedInterfaces().SingleInstance();
        containerBuilder.RegisterType<DialerService>().AsImplementedInterfaces().SingleInstance();
        containerBuilder.RegisterType<CallLogService>().AsImplementedInterfaces().SingleInstance();
        containerBuilder.RegisterType<SoftPhoneStatusService>().AsImplementedInterfaces().SingleInstance();
        containerBuilder.RegisterType<SoftPhoneCallingService>().AsImplementedInterfaces().SingleInstance();
        containerBuilder.RegisterType<PhoneRelatedEntityService>().AsImplementedInterfaces().SingleInstance();
        containerBuilder.RegisterType<SoftPhoneNotificationService>().AsImplementedInterfaces().SingleInstance();
        // If two of these types implement the same interface, Autofac resolves the one registered
        // later by default.
        containerBuilder.RegisterType<SoftPhoneExtensionStatusService>().AsImplementedInterfaces().SingleInstance();

        return containerBuilder;
    }
}
