namespace SysaRen.Droid.fr.norrevia.interfacesteo {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Reflection;
    using System.Threading;
    using System.Xml;
    using System.Xml.Serialization;
    
    
    /// <remarks>
    /// Proxy of the centre's web service: SOAP 1.1 over HTTP, document/literal, every element in the
    /// data contracts' namespace. .NET 10 has no System.Web.Services, so Invoke posts the message with
    /// HttpClient and XmlSerializer writes and reads it from the method's parameters and result.
    /// Url is SYSAREN_SERVICE_URL when set, else the local server stand-in.
    /// </remarks>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class Service {
        
        public const string Namespace = "http://schemas.datacontract.org/2004/07/QUATAVIOWcfService.DataContract";
        
        internal const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";
        
        private static readonly HttpClient client = new HttpClient() { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        
        private static readonly Lazy<Dictionary<string, XmlSerializer[]>> serializers = new Lazy<Dictionary<string, XmlSerializer[]>>(CreateSerializers);
        
        /// <remarks/>
        public Service() {
            this.Url = Environment.GetEnvironmentVariable("SYSAREN_SERVICE_URL") ?? "http://localhost:5080/Service.svc";
            this.Timeout = 100000;
        }
        
        /// <remarks/>
        public string Url { get; set; }
        
        /// <remarks>Milliseconds.</remarks>
        public int Timeout { get; set; }
        
#pragma warning disable CS0067
        /// <remarks/>
        public event ConnectCompletedEventHandler ConnectCompleted;
        
        /// <remarks/>
        public event GetVersionApplicationSysaRenMinCompletedEventHandler GetVersionApplicationSysaRenMinCompleted;
#pragma warning restore CS0067
        
        /// <remarks/>
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ResponseConnect Connect([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string login, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string password) {
            object[] results = this.Invoke("Connect", new object[] {
                        login,
                        password});
            return ((ResponseConnect)(results[0]));
        }
        
        /// <remarks/>
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ResponseGetVersionApplicationSysaRenMin GetVersionApplicationSysaRenMin([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string jeton) {
            object[] results = this.Invoke("GetVersionApplicationSysaRenMin", new object[] {
                        jeton});
            return ((ResponseGetVersionApplicationSysaRenMin)(results[0]));
        }
        
        /// <remarks/>
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ResponseGetProfilUtilisateur GetProfilUtilisateur([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string jeton) {
            object[] results = this.Invoke("GetProfilUtilisateur", new object[] {
                        jeton});
            return ((ResponseGetProfilUtilisateur)(results[0]));
        }
        
        /// <remarks/>
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ResponseGetNationaliteListe GetNationaliteListe([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string jeton) {
            object[] results = this.Invoke("GetNationaliteListe", new object[] {
                        jeton});
            return ((ResponseGetNationaliteListe)(results[0]));
        }
        
        /// <remarks/>
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ResponseGetPaysListe GetPaysListe([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string jeton) {
            object[] results = this.Invoke("GetPaysListe", new object[] {
                        jeton});
            return ((ResponseGetPaysListe)(results[0]));
        }
        
        /// <remarks/>
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ResponseGetLangueListe GetLangueListe([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string jeton) {
            object[] results = this.Invoke("GetLangueListe", new object[] {
                        jeton});
            return ((ResponseGetLangueListe)(results[0]));
        }
        
        /// <remarks>avec_binaire: the candidates' photos are sent too.</remarks>
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ResponseGetSessionListe GetSessionListe(bool avec_binaire, [System.Xml.Serialization.XmlIgnoreAttribute()] bool avec_binaireSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string jeton) {
            object[] results = this.Invoke("GetSessionListe", new object[] {
                        avec_binaire,
                        avec_binaireSpecified,
                        jeton});
            return ((ResponseGetSessionListe)(results[0]));
        }
        
        /// <remarks>avec_binaire: the documents' files are sent too.</remarks>
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ResponseGetManuel GetManuel(bool avec_binaire, [System.Xml.Serialization.XmlIgnoreAttribute()] bool avec_binaireSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string jeton) {
            object[] results = this.Invoke("GetManuel", new object[] {
                        avec_binaire,
                        avec_binaireSpecified,
                        jeton});
            return ((ResponseGetManuel)(results[0]));
        }
        
        /// <remarks>avec_binaire: the documents' files are sent too.</remarks>
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ResponseGetDocumentsUtiles GetDocumentsUtiles(bool avec_binaire, [System.Xml.Serialization.XmlIgnoreAttribute()] bool avec_binaireSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string jeton) {
            object[] results = this.Invoke("GetDocumentsUtiles", new object[] {
                        avec_binaire,
                        avec_binaireSpecified,
                        jeton});
            return ((ResponseGetDocumentsUtiles)(results[0]));
        }
        
        /// <remarks>avec_binaire: the subject's file is sent too.</remarks>
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ResponseGetVersionEO GetVersionEO([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string id_sujet, bool avec_binaire, [System.Xml.Serialization.XmlIgnoreAttribute()] bool avec_binaireSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string jeton) {
            object[] results = this.Invoke("GetVersionEO", new object[] {
                        id_sujet,
                        avec_binaire,
                        avec_binaireSpecified,
                        jeton});
            return ((ResponseGetVersionEO)(results[0]));
        }
        
        /// <remarks/>
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ResponseTeletransmissionCandidatEpreuve TeletransmissionCandidatEpreuve([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string identifiant, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CandidatRetour candidat, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string jeton) {
            object[] results = this.Invoke("TeletransmissionCandidatEpreuve", new object[] {
                        identifiant,
                        candidat,
                        jeton});
            return ((ResponseTeletransmissionCandidatEpreuve)(results[0]));
        }
        
        /// <remarks>
        /// Posts &lt;methodName&gt; with the parameters and reads &lt;methodName&gt;Response/&lt;methodName&gt;Result;
        /// a SOAP fault is thrown as an exception with its faultstring.
        /// </remarks>
        protected object[] Invoke(string methodName, object[] parameters) {
            MemoryStream body = new MemoryStream();
            WriteMessage(body, Serializers(methodName)[0], parameters);
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, this.Url) { Content = new ByteArrayContent(body.ToArray()) };
            request.Content.Headers.ContentType = new MediaTypeHeaderValue("text/xml") { CharSet = "utf-8" };
            request.Headers.Add("SOAPAction", "\"" + Namespace + "/" + methodName + "\"");
            using (CancellationTokenSource timeout = new CancellationTokenSource(this.Timeout))
            using (HttpResponseMessage response = client.Send(request, timeout.Token)) {
                if (response.StatusCode != HttpStatusCode.InternalServerError) {
                    response.EnsureSuccessStatusCode();
                }
                using (XmlReader reader = ReadBody(response.Content.ReadAsStream(timeout.Token))) {
                    if (reader.LocalName == "Fault" && reader.NamespaceURI == SoapNamespace) {
                        reader.ReadToFollowing("faultstring");
                        throw new InvalidOperationException(reader.ReadElementContentAsString());
                    }
                    return ((object[])(Serializers(methodName)[1].Deserialize(reader)));
                }
            }
        }
        
        /// <remarks>The request's and the response's serializer of a method: its parameters, and its result.</remarks>
        internal static XmlSerializer[] Serializers(string methodName) {
            return serializers.Value[methodName];
        }
        
        private static Dictionary<string, XmlSerializer[]> CreateSerializers() {
            MethodInfo[] methods = typeof(Service).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(m => typeof(ResponseBase).IsAssignableFrom(m.ReturnType)).ToArray();
            XmlReflectionImporter importer = new XmlReflectionImporter(Namespace);
            XmlMapping[] mappings = methods.SelectMany(m => new XmlMapping[] {
                        importer.ImportMembersMapping(m.Name, Namespace, m.GetParameters().Select(p => Member(p.Name, p)).ToArray(), true),
                        importer.ImportMembersMapping(m.Name + "Response", Namespace, new[] { Member(m.Name + "Result", m.ReturnParameter) }, true)}).ToArray();
            for (int i = 0; i < mappings.Length; i++) {
                mappings[i].SetKey(mappings[i].XsdElementName);
            }
            XmlSerializer[] all = XmlSerializer.FromMappings(mappings);
            return methods.Select((m, i) => new { m.Name, i }).ToDictionary(e => e.Name, e => new[] { all[2 * e.i], all[2 * e.i + 1] });
        }
        
        private static XmlReflectionMember Member(string name, ParameterInfo parameter) {
            return new XmlReflectionMember() { MemberName = name, MemberType = parameter.ParameterType, XmlAttributes = new XmlAttributes(parameter) };
        }
        
        internal static void WriteMessage(Stream stream, XmlSerializer serializer, object[] values) {
            using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings() { Encoding = new System.Text.UTF8Encoding(false) })) {
                writer.WriteStartElement("s", "Envelope", SoapNamespace);
                writer.WriteStartElement("s", "Body", SoapNamespace);
                serializer.Serialize(writer, values);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
        
        /// <remarks>A reader on the first element inside the envelope's Body.</remarks>
        internal static XmlReader ReadBody(Stream stream) {
            XmlReader reader = XmlReader.Create(stream);
            reader.ReadToFollowing("Body", SoapNamespace);
            reader.Read();
            reader.MoveToContent();
            return reader;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    public delegate void ConnectCompletedEventHandler(object sender, ConnectCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ConnectCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal ConnectCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public ResponseConnect Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ResponseConnect)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    public delegate void GetVersionApplicationSysaRenMinCompletedEventHandler(object sender, GetVersionApplicationSysaRenMinCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetVersionApplicationSysaRenMinCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetVersionApplicationSysaRenMinCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public ResponseGetVersionApplicationSysaRenMin Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ResponseGetVersionApplicationSysaRenMin)(this.results[0]));
            }
        }
    }
}
