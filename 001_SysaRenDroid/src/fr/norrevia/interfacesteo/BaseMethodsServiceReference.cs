namespace SysaRen.Droid.fr.norrevia.interfacesteo {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUATAVIOWcfService.DataContract")]
    public class ResponseConnect : ResponseBase {
        
        private DataResponseConnect dataField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public DataResponseConnect data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUATAVIOWcfService.DataContract")]
    public class DataResponseConnect {
        
        private System.Nullable<int> code_connect_nokField;
        
        private bool code_connect_nokFieldSpecified;
        
        private string jetonField;
        
        private string msg_connect_nokField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> code_connect_nok {
            get {
                return this.code_connect_nokField;
            }
            set {
                this.code_connect_nokField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool code_connect_nokSpecified {
            get {
                return this.code_connect_nokFieldSpecified;
            }
            set {
                this.code_connect_nokFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string jeton {
            get {
                return this.jetonField;
            }
            set {
                this.jetonField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string msg_connect_nok {
            get {
                return this.msg_connect_nokField;
            }
            set {
                this.msg_connect_nokField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUATAVIOWcfService.DataContract")]
    public class CandidatRetour {
        
        private System.Nullable<int> code_candidatField;
        
        private bool code_candidatFieldSpecified;
        
        private string code_epreuveField;
        
        private System.Nullable<System.DateTime> date_naissanceField;
        
        private bool date_naissanceFieldSpecified;
        
        private bool etat_civil_mis_a_jourField;
        
        private bool etat_civil_mis_a_jourFieldSpecified;
        
        private System.Nullable<int> id_candidatField;
        
        private bool id_candidatFieldSpecified;
        
        private System.Nullable<int> id_langueField;
        
        private bool id_langueFieldSpecified;
        
        private System.Nullable<int> id_nationaliteField;
        
        private bool id_nationaliteFieldSpecified;
        
        private System.Nullable<int> id_pays_naissanceField;
        
        private bool id_pays_naissanceFieldSpecified;
        
        private System.Nullable<int> id_sexeField;
        
        private bool id_sexeFieldSpecified;
        
        private string mailField;
        
        private string nomField;
        
        private string numero_identiteField;
        
        private byte[] passation_eo_fichierField;
        
        private string passation_eo_fichier_hashField;
        
        private System.Nullable<int> passation_eo_id_niveau_tache1Field;
        
        private bool passation_eo_id_niveau_tache1FieldSpecified;
        
        private System.Nullable<int> passation_eo_id_niveau_tache2Field;
        
        private bool passation_eo_id_niveau_tache2FieldSpecified;
        
        private System.Nullable<int> passation_eo_id_niveau_tache3Field;
        
        private bool passation_eo_id_niveau_tache3FieldSpecified;
        
        private System.Nullable<int> passation_eo_numero_sujet_tache2Field;
        
        private bool passation_eo_numero_sujet_tache2FieldSpecified;
        
        private System.Nullable<int> passation_eo_numero_sujet_tache3Field;
        
        private bool passation_eo_numero_sujet_tache3FieldSpecified;
        
        private byte[] photo_fichierField;
        
        private string photo_fichier_hashField;
        
        private string prenomField;
        
        private byte[] signature_fichierField;
        
        private string signature_fichier_hashField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> code_candidat {
            get {
                return this.code_candidatField;
            }
            set {
                this.code_candidatField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool code_candidatSpecified {
            get {
                return this.code_candidatFieldSpecified;
            }
            set {
                this.code_candidatFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string code_epreuve {
            get {
                return this.code_epreuveField;
            }
            set {
                this.code_epreuveField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> date_naissance {
            get {
                return this.date_naissanceField;
            }
            set {
                this.date_naissanceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool date_naissanceSpecified {
            get {
                return this.date_naissanceFieldSpecified;
            }
            set {
                this.date_naissanceFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool etat_civil_mis_a_jour {
            get {
                return this.etat_civil_mis_a_jourField;
            }
            set {
                this.etat_civil_mis_a_jourField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool etat_civil_mis_a_jourSpecified {
            get {
                return this.etat_civil_mis_a_jourFieldSpecified;
            }
            set {
                this.etat_civil_mis_a_jourFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> id_candidat {
            get {
                return this.id_candidatField;
            }
            set {
                this.id_candidatField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool id_candidatSpecified {
            get {
                return this.id_candidatFieldSpecified;
            }
            set {
                this.id_candidatFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> id_langue {
            get {
                return this.id_langueField;
            }
            set {
                this.id_langueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool id_langueSpecified {
            get {
                return this.id_langueFieldSpecified;
            }
            set {
                this.id_langueFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> id_nationalite {
            get {
                return this.id_nationaliteField;
            }
            set {
                this.id_nationaliteField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool id_nationaliteSpecified {
            get {
                return this.id_nationaliteFieldSpecified;
            }
            set {
                this.id_nationaliteFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> id_pays_naissance {
            get {
                return this.id_pays_naissanceField;
            }
            set {
                this.id_pays_naissanceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool id_pays_naissanceSpecified {
            get {
                return this.id_pays_naissanceFieldSpecified;
            }
            set {
                this.id_pays_naissanceFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> id_sexe {
            get {
                return this.id_sexeField;
            }
            set {
                this.id_sexeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool id_sexeSpecified {
            get {
                return this.id_sexeFieldSpecified;
            }
            set {
                this.id_sexeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string mail {
            get {
                return this.mailField;
            }
            set {
                this.mailField = value;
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
        public string numero_identite {
            get {
                return this.numero_identiteField;
            }
            set {
                this.numero_identiteField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true)]
        public byte[] passation_eo_fichier {
            get {
                return this.passation_eo_fichierField;
            }
            set {
                this.passation_eo_fichierField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string passation_eo_fichier_hash {
            get {
                return this.passation_eo_fichier_hashField;
            }
            set {
                this.passation_eo_fichier_hashField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> passation_eo_id_niveau_tache1 {
            get {
                return this.passation_eo_id_niveau_tache1Field;
            }
            set {
                this.passation_eo_id_niveau_tache1Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool passation_eo_id_niveau_tache1Specified {
            get {
                return this.passation_eo_id_niveau_tache1FieldSpecified;
            }
            set {
                this.passation_eo_id_niveau_tache1FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> passation_eo_id_niveau_tache2 {
            get {
                return this.passation_eo_id_niveau_tache2Field;
            }
            set {
                this.passation_eo_id_niveau_tache2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool passation_eo_id_niveau_tache2Specified {
            get {
                return this.passation_eo_id_niveau_tache2FieldSpecified;
            }
            set {
                this.passation_eo_id_niveau_tache2FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> passation_eo_id_niveau_tache3 {
            get {
                return this.passation_eo_id_niveau_tache3Field;
            }
            set {
                this.passation_eo_id_niveau_tache3Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool passation_eo_id_niveau_tache3Specified {
            get {
                return this.passation_eo_id_niveau_tache3FieldSpecified;
            }
            set {
                this.passation_eo_id_niveau_tache3FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> passation_eo_numero_sujet_tache2 {
            get {
                return this.passation_eo_numero_sujet_tache2Field;
            }
            set {
                this.passation_eo_numero_sujet_tache2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool passation_eo_numero_sujet_tache2Specified {
            get {
                return this.passation_eo_numero_sujet_tache2FieldSpecified;
            }
            set {
                this.passation_eo_numero_sujet_tache2FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> passation_eo_numero_sujet_tache3 {
            get {
                return this.passation_eo_numero_sujet_tache3Field;
            }
            set {
                this.passation_eo_numero_sujet_tache3Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool passation_eo_numero_sujet_tache3Specified {
            get {
                return this.passation_eo_numero_sujet_tache3FieldSpecified;
            }
            set {
                this.passation_eo_numero_sujet_tache3FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true)]
        public byte[] photo_fichier {
            get {
                return this.photo_fichierField;
            }
            set {
                this.photo_fichierField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string photo_fichier_hash {
            get {
                return this.photo_fichier_hashField;
            }
            set {
                this.photo_fichier_hashField = value;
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
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true)]
        public byte[] signature_fichier {
            get {
                return this.signature_fichierField;
            }
            set {
                this.signature_fichierField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string signature_fichier_hash {
            get {
                return this.signature_fichier_hashField;
            }
            set {
                this.signature_fichier_hashField = value;
            }
        }
    }
}
