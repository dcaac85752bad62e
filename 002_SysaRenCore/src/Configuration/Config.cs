/*
 * Exposes one shared IConfig through AppConfig, set to a ConfigProd instance by the static
 * constructor before first use.
 */
namespace SysaRen.Core.Configuration
{
    public static class Config
    {

        static Config()
        {
            IConfig config = null;
            config = new ConfigProd();
            AppConfig = config;
        }

        public static IConfig AppConfig { get; private set; }
    }
}
