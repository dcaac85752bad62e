// Stand-in for the device's network link: while the network is off (Xamarin.Essentials' Connectivity, set by the
// device stand-in), every HTTP connection of the app fails, as it does on a device whose network is down.
using System;
using System.Net;
using Xamarin.Essentials;

namespace SysaRen.Stubs.Android
{
    sealed class DeviceNetwork : IWebProxy
    {
        // Nothing listens on the discard port, so a request sent there is refused.
        static readonly Uri NoRoute = new Uri("http://localhost:9");

        public ICredentials Credentials { get; set; }

        public Uri GetProxy(Uri destination) => NoRoute;

        public bool IsBypassed(Uri host) => Connectivity.NetworkAccess != NetworkAccess.None;
    }
}
