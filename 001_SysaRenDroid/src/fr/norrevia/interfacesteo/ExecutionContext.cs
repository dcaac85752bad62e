namespace SysaRen.Droid.fr.norrevia.interfacesteo {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System;
    using System.ComponentModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUATAVIOWcfService.DataContract")]
    public class Session {
        
        private Candidat[] candidatsField;
        
        private int code_sessionField;
        
        private bool code_sessionFieldSpecified;
        
        private System.DateTime date_debutField;

        private bool date_debutFieldSpecified;

        private System.DateTime date_finField;
        
        private bool date_finFieldSpecified;
        
        private int id_sessionField;
        
        private bool id_sessionFieldSpecified;
        
        private bool numero_identite_utilisableField;
        
        private bool numero_identite_utilisableFieldSpecified;
        
        private string statutField;
        
        private string typesessionField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public Candidat[] candidats {
            get {
                return this.candidatsField;
            }
            set {
                this.candidatsField = value;
            }
        }
        
        /// <remarks/>
        public int code_session {
            get {
                return this.code_sessionField;
            }
            set {
                this.code_sessionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool code_sessionSpecified {
            get {
                return this.code_sessionFieldSpecified;
            }
            set {
                this.code_sessionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime date_debut {
            get {
                return this.date_debutField;
            }
            set {
                this.date_debutField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool date_debutSpecified {
            get {
                return this.date_debutFieldSpecified;
            }
            set {
                this.date_debutFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime date_fin {
            get {
                return this.date_finField;
            }
            set {
                this.date_finField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool date_finSpecified {
            get {
                return this.date_finFieldSpecified;
            }
            set {
                this.date_finFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int id_session {
            get {
                return this.id_sessionField;
            }
            set {
                this.id_sessionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool id_sessionSpecified {
            get {
                return this.id_sessionFieldSpecified;
            }
            set {
                this.id_sessionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool numero_identite_utilisable {
            get {
                return this.numero_identite_utilisableField;
            }
            set {
                this.numero_identite_utilisableField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool numero_identite_utilisableSpecified {
            get {
                return this.numero_identite_utilisableFieldSpecified;
            }
            set {
                this.numero_identite_utilisableFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string statut {
            get {
                return this.statutField;
            }
            set {
                this.statutField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string typesession {
            get {
                return this.typesessionField;
            }
            set {
                this.typesessionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUATAVIOWcfService.DataContract")]
    public class ProfilUtilisateur {
        
        private int id_centre_passationField;
        
        private bool id_centre_passationFieldSpecified;
        
        private string identifiantField;
        
        private string nomField;

        private string prenomField;
        
        private bool profil_examinateurField;
        
        private bool profil_examinateurFieldSpecified;
                
        private bool profil_gestionnaire_centreField;
        
        private bool profil_gestionnaire_centreFieldSpecified;
                
        private bool profil_surveillantField;
        
        private bool profil_surveillantFieldSpecified;
        
        /// <remarks/>
        public int id_centre_passation {
            get {
                return this.id_centre_passationField;
            }
            set {
                this.id_centre_passationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool id_centre_passationSpecified {
            get {
                return this.id_centre_passationFieldSpecified;
            }
            set {
                this.id_centre_passationFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string identifiant {
            get {
                return this.identifiantField;
            }
            set {
                this.identifiantField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string nom {
            get {
                return this.nomField;
            }
            set {
                this.nomField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string prenom {
            get {
                return this.prenomField;
            }
            set {
                this.prenomField = value;
            }
        }
        
        /// <remarks/>
        public bool profil_examinateur {
            get {
                return this.profil_examinateurField;
            }
            set {
                this.profil_examinateurField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool profil_examinateurSpecified {
            get {
                return this.profil_examinateurFieldSpecified;
            }
            set {
                this.profil_examinateurFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool profil_gestionnaire_centre {
            get {
                return this.profil_gestionnaire_centreField;
            }
            set {
                this.profil_gestionnaire_centreField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool profil_gestionnaire_centreSpecified {
            get {
                return this.profil_gestionnaire_centreFieldSpecified;
            }
            set {
                this.profil_gestionnaire_centreFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool profil_surveillant {
            get {
                return this.profil_surveillantField;
            }
            set {
                this.profil_surveillantField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool profil_surveillantSpecified {
            get {
                return this.profil_surveillantFieldSpecified;
            }
            set {
                this.profil_surveillantFieldSpecified = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseTeletransmissionCandidatEpreuve))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseGetDocumentsUtiles))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseGetManuel))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseGetVersionEO))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseGetSessionListe))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseGetNiveauListe))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseGetSexeListe))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseGetPaysListe))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseGetNationaliteListe))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseGetLangueListe))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseGetProfilUtilisateur))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseGetVersionApplicationSysaRenMin))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseConnect))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUATAVIOWcfService.DataContract")]
    public class ResponseBase {
        
        private bool executionokField;
        
        private bool executionokFieldSpecified;
        
        private bool expiredField;
        
        private bool expiredFieldSpecified;
        
        private string messageField;
        
        /// <remarks/>
        public bool executionok {
            get {
                return this.executionokField;
            }
            set {
                this.executionokField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool executionokSpecified {
            get {
                return this.executionokFieldSpecified;
            }
            set {
                this.executionokFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool expired {
            get {
                return this.expiredField;
            }
            set {
                this.expiredField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool expiredSpecified {
            get {
                return this.expiredFieldSpecified;
            }
            set {
                this.expiredFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
    }
}
