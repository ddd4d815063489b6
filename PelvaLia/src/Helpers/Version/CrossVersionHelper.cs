/*
 * Exposes the platform's IVersionHelper resolved once through the Xamarin.Forms DependencyService.
 * IsSupported reports whether a platform registered one, and Current throws
 * NotImplementedException when none is registered.
 */
using System;
using System.Threading;
using Xamarin.Forms;

namespace PelvaLia.Helpers.Version
{
    public class CrossVersionHelper
    {
        /// <summary>
        /// The factory runs on first access. With PublicationOnly, threads racing on first access
        /// may each run it, but only one result is kept. A null result is cached too, so later
        /// registrations are not seen.
        /// </summary>
        static Lazy<IVersionHelper> _impl = new Lazy<IVersionHelper>(() => CreateLatestVersionImplementation(), LazyThreadSafetyMode.PublicationOnly);

        /// <summary>
        /// 当前平台是否支持
        /// </summary>
        public static bool IsSupported
        {
            get
            {
                // Returns false when DependencyService had no IVersionHelper registered, letting
                // callers check before using Current.
                return _impl.Value != null;
            }
        }

        /// <summary>
        /// 当前平台的实现
        /// </summary>
        public static IVersionHelper Current
        {
            get
            {
                if (_impl.Value == null)
                {
                    throw NotImplementedInReferenceAssembly();
                }
                return _impl.Value;
            }
        }

        private static IVersionHelper CreateLatestVersionImplementation()
        {
            // GlobalInstance returns one shared implementation instead of a new instance per call.
            return DependencyService.Get<IVersionHelper>(DependencyFetchTarget.GlobalInstance);
        }

        internal static Exception NotImplementedInReferenceAssembly()
        {
            return new NotImplementedException("This functionality is not implemented in the portable version of this assembly. You should reference the NuGet package from your main application project in order to reference the platform-specific implementation.");
        }
    }
}
