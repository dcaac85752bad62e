/*
 * Holds one shared Service instance that is built on the first read of Instance; Lazy's default
 * thread-safe mode makes concurrent first reads still construct only one.
 */
using System;

using SysaRen.Droid.fr.norrevia.interfacesteo;

namespace SysaRen.Droid.Managers
{
    public sealed class SoapClient
    {
        static readonly Lazy<Service> _lazy =
              new Lazy<Service>(() =>
              {
                  return new Service();
              });

        // Public property
        public static Service Instance
        {
            get
            {
                return _lazy.Value;
            }
        }
    }
}
