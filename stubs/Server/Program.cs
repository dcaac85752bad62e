// Stand-in for the centre's SOAP web service that SysaRen.Droid.fr.norrevia.interfacesteo.Service
// calls: SOAP 1.1 on loopback, read and written with the proxy's own serializers (linked contract files).
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using SysaRen.Droid.fr.norrevia.interfacesteo;

namespace SysaRen.Stubs.Server
{
    public static class Program
    {
        public static Task Main(string[] args) => Build(args).RunAsync();

        /// <summary>
        /// Builds the server without starting it (StartAsync/RunAsync). Settings, as `--name value` or
        /// from the environment: `urls` (default http://localhost:5080; ASPNETCORE_URLS works too),
        /// `data` (default data.json of this project), `received` (default received/ of this project).
        /// The service answers POST /Service.svc.
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
            builder.WebHost.UseUrls(builder.Configuration["urls"] ?? "http://localhost:5080");
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            string project = typeof(Program).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "ProjectDirectory").Value;
            ServiceOperations operations = new ServiceOperations(
                builder.Configuration["data"] ?? Path.Combine(project, "data.json"),
                builder.Configuration["received"] ?? Path.Combine(project, "received"));
            WebApplication app = builder.Build();
            app.MapPost("/Service.svc", context => Answer(context, operations, app.Logger));
            return app;
        }

        /// <summary>
        /// The body's element names the operation; its parameters go to the ServiceOperations method of
        /// the same name, whose response is sent back, or a SOAP fault when it throws.
        /// </summary>
        private static async Task Answer(HttpContext context, ServiceOperations operations, ILogger logger)
        {
            MemoryStream request = new MemoryStream();
            await context.Request.Body.CopyToAsync(request);
            request.Position = 0;
            MemoryStream output = new MemoryStream();
            try
            {
                using XmlReader reader = Service.ReadBody(request);
                string name = reader.LocalName;
                XmlSerializer[] serializers = Service.Serializers(name);
                object response = typeof(ServiceOperations).GetMethod(name).Invoke(operations, (object[])serializers[0].Deserialize(reader));
                Specify(response);
                Service.WriteMessage(output, serializers[1], new[] { response });
                logger.LogInformation("{Operation}: {Message}", name, ((ResponseBase)response).message ?? "ok");
            }
            catch (Exception exception)
            {
                exception = (exception as TargetInvocationException)?.InnerException ?? exception;
                logger.LogError(exception, "SOAP fault");
                output.SetLength(0);
                using (XmlWriter writer = XmlWriter.Create(output, new XmlWriterSettings { Encoding = new System.Text.UTF8Encoding(false) }))
                {
                    writer.WriteStartElement("s", "Envelope", Service.SoapNamespace);
                    writer.WriteStartElement("s", "Body", Service.SoapNamespace);
                    writer.WriteStartElement("s", "Fault", Service.SoapNamespace);
                    writer.WriteElementString("faultcode", "s:Server");
                    writer.WriteElementString("faultstring", exception.Message);
                }
                context.Response.StatusCode = StatusCodes.Status500InternalServerError;
            }
            context.Response.ContentType = "text/xml; charset=utf-8";
            await context.Response.Body.WriteAsync(output.ToArray());
        }

        /// <summary>Sets every xSpecified flag of the answer, so that every value is written.</summary>
        private static void Specify(object value)
        {
            if (value is Array array && value is not byte[])
            {
                foreach (object item in array) Specify(item);
            }
            else if (value != null && value.GetType().Namespace == typeof(ResponseBase).Namespace)
            {
                foreach (PropertyInfo property in value.GetType().GetProperties())
                {
                    if (property.Name.EndsWith("Specified") && property.PropertyType == typeof(bool)) property.SetValue(value, true);
                    else Specify(property.GetValue(value));
                }
            }
        }
    }
}
