namespace SysaRen.Droid.fr.norrevia.www3 {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUATAVIOWcfService.DataContract")]
    public partial class ResponseConnect : ResponseBase {
        
        private DataResponseConnect dataField;
        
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUATAVIOWcfService.DataContract")]
    public partial class DataResponseConnect {
        
        private System.Nullable<int> code_connect_nokField;
        
        private bool code_connect_nokFieldSpecified;
        
        private string jetonField;
        
        private string msg_connect_nokField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> code_connect_nok {
            get {
                return this.code_connect_nokField;
            }
            set {
                this.code_connect_nokField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool code_connect_nokSpecified {
            get {
                return this.code_connect_nokFieldSpecified;
            }
            set {
                this.code_connect_nokFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string jeton {
            get {
                return this.jetonField;
            }
            set {
                this.jetonField = value;
            }
        }
        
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUATAVIOWcfService.DataContract")]
    public partial class CandidatRetour {
        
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
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> code_candidat {
            get {
                return this.code_candidatField;
            }
            set {
                this.code_candidatField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool code_candidatSpecified {
            get {
                return this.code_candidatFieldSpecified;
            }
            set {
                this.code_candidatFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string code_epreuve {
            get {
                return this.code_epreuveField;
            }
            set {
                this.code_epreuveField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> date_naissance {
            get {
                return this.date_naissanceField;
            }
            set {
                this.date_naissanceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool date_naissanceSpecified {
            get {
                return this.date_naissanceFieldSpecified;
            }
            set {
                this.date_naissanceFieldSpecified = value;
            }
        }
        
        public bool etat_civil_mis_a_jour {
            get {
                return this.etat_civil_mis_a_jourField;
            }
            set {
                this.etat_civil_mis_a_jourField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool etat_civil_mis_a_jourSpecified {
            get {
                return this.etat_civil_mis_a_jourFieldSpecified;
            }
            set {
                this.etat_civil_mis_a_jourFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> id_candidat {
            get {
                return this.id_candidatField;
            }
            set {
                this.id_candidatField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool id_candidatSpecified {
            get {
                return this.id_candidatFieldSpecified;
            }
            set {
                this.id_candidatFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> id_langue {
            get {
                return this.id_langueField;
            }
            set {
                this.id_langueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool id_langueSpecified {
            get {
                return this.id_langueFieldSpecified;
            }
            set {
                this.id_langueFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> id_nationalite {
            get {
                return this.id_nationaliteField;
            }
            set {
                this.id_nationaliteField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool id_nationaliteSpecified {
            get {
                return this.id_nationaliteFieldSpecified;
            }
            set {
                this.id_nationaliteFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> id_pays_naissance {
            get {
                return this.id_pays_naissanceField;
            }
            set {
                this.id_pays_naissanceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool id_pays_naissanceSpecified {
            get {
                return this.id_pays_naissanceFieldSpecified;
            }
            set {
                this.id_pays_naissanceFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> id_sexe {
            get {
                return this.id_sexeField;
            }
            set {
                this.id_sexeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool id_sexeSpecified {
            get {
                return this.id_sexeFieldSpecified;
            }
            set {
                this.id_sexeFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string mail {
            get {
                return this.mailField;
            }
            set {
                this.mailField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string nom {
            get {
                return this.nomField;
            }
            set {
                this.nomField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string numero_identite {
            get {
                return this.numero_identiteField;
            }
            set {
                this.numero_identiteField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true)]
        public byte[] passation_eo_fichier {
            get {
                return this.passation_eo_fichierField;
            }
            set {
                this.passation_eo_fichierField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string passation_eo_fichier_hash {
            get {
                return this.passation_eo_fichier_hashField;
            }
            set {
                this.passation_eo_fichier_hashField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> passation_eo_id_niveau_tache1 {
            get {
                return this.passation_eo_id_niveau_tache1Field;
            }
            set {
                this.passation_eo_id_niveau_tache1Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool passation_eo_id_niveau_tache1Specified {
            get {
                return this.passation_eo_id_niveau_tache1FieldSpecified;
            }
            set {
                this.passation_eo_id_niveau_tache1FieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> passation_eo_id_niveau_tache2 {
            get {
                return this.passation_eo_id_niveau_tache2Field;
            }
            set {
                this.passation_eo_id_niveau_tache2Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool passation_eo_id_niveau_tache2Specified {
            get {
                return this.passation_eo_id_niveau_tache2FieldSpecified;
            }
            set {
                this.passation_eo_id_niveau_tache2FieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> passation_eo_id_niveau_tache3 {
            get {
                return this.passation_eo_id_niveau_tache3Field;
            }
            set {
                this.passation_eo_id_niveau_tache3Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool passation_eo_id_niveau_tache3Specified {
            get {
                return this.passation_eo_id_niveau_tache3FieldSpecified;
            }
            set {
                this.passation_eo_id_niveau_tache3FieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> passation_eo_numero_sujet_tache2 {
            get {
                return this.passation_eo_numero_sujet_tache2Field;
            }
            set {
                this.passation_eo_numero_sujet_tache2Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool passation_eo_numero_sujet_tache2Specified {
            get {
                return this.passation_eo_numero_sujet_tache2FieldSpecified;
            }
            set {
                this.passation_eo_numero_sujet_tache2FieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> passation_eo_numero_sujet_tache3 {
            get {
                return this.passation_eo_numero_sujet_tache3Field;
            }
            set {
                this.passation_eo_numero_sujet_tache3Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool passation_eo_numero_sujet_tache3Specified {
            get {
                return this.passation_eo_numero_sujet_tache3FieldSpecified;
            }
            set {
                this.passation_eo_numero_sujet_tache3FieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true)]
        public byte[] photo_fichier {
            get {
                return this.photo_fichierField;
            }
            set {
                this.photo_fichierField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string photo_fichier_hash {
            get {
                return this.photo_fichier_hashField;
            }
            set {
                this.photo_fichier_hashField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string prenom {
            get {
                return this.prenomField;
            }
            set {
                this.prenomField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true)]
        public byte[] signature_fichier {
            get {
                return this.signature_fichierField;
            }
            set {
                this.signature_fichierField = value;
            }
        }
        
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUATAVIOWcfService.DataContract")]
    public partial class Document {
        
        private System.DateTime date_majField;
        
        private bool date_majFieldSpecified;
        
        private string extensionField;
        
        private byte[] fichierField;
        
        private string fichier_hashField;
        
        private int idField;
        
        private bool idFieldSpecified;
        
        private string libelleField;
        
        private bool visible_par_examinateurField;
        
        private bool visible_par_examinateurFieldSpecified;
        
        private bool visible_par_surveillantField;
        
        private bool visible_par_surveillantFieldSpecified;

        public System.DateTime date_maj {
            get {
                return this.date_majField;
            }
            set {
                this.date_majField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool date_majSpecified {
            get {
                return this.date_majFieldSpecified;
            }
            set {
                this.date_majFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string extension {
            get {
                return this.extensionField;
            }
            set {
                this.extensionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true)]
        public byte[] fichier {
            get {
                return this.fichierField;
            }
            set {
                this.fichierField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string fichier_hash {
            get {
                return this.fichier_hashField;
            }
            set {
                this.fichier_hashField = value;
            }
        }

        public int id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool idSpecified {
            get {
                return this.idFieldSpecified;
            }
            set {
                this.idFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string libelle {
            get {
                return this.libelleField;
            }
            set {
                this.libelleField = value;
            }
        }
        
        public bool visible_par_examinateur {
            get {
                return this.visible_par_examinateurField;
            }
            set {
                this.visible_par_examinateurField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool visible_par_examinateurSpecified {
            get {
                return this.visible_par_examinateurFieldSpecified;
            }
            set {
                this.visible_par_examinateurFieldSpecified = value;
            }
        }
        
        public bool visible_par_surveillant {
            get {
                return this.visible_par_surveillantField;
            }
            set {
                this.visible_par_surveillantField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool visible_par_surveillantSpecified {
            get {
                return this.visible_par_surveillantFieldSpecified;
            }
            set {
                this.visible_par_surveillantFieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUATAVIOWcfService.DataContract")]
    public partial class Version {
        
        private System.DateTime date_majField;
        
        private bool date_majFieldSpecified;
        
        private string extensionField;
        
        private byte[] fichierField;
        
        private string fichier_hashField;

        private string libelleField;
        
        public System.DateTime date_maj {
            get {
                return this.date_majField;
            }
            set {
                this.date_majField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool date_majSpecified {
            get {
                return this.date_majFieldSpecified;
            }
            set {
                this.date_majFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string extension {
            get {
                return this.extensionField;
            }
            set {
                this.extensionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true)]
        public byte[] fichier {
            get {
                return this.fichierField;
            }
            set {
                this.fichierField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string fichier_hash {
            get {
                return this.fichier_hashField;
            }
            set {
                this.fichier_hashField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string libelle {
            get {
                return this.libelleField;
            }
            set {
                this.libelleField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUATAVIOWcfService.DataContract")]
    public partial class CandidatEpreuve {
        
        private bool besoin_photoField;
        
        private bool besoin_photoFieldSpecified;
        
        private bool besoin_signatureField;
        
        private bool besoin_signatureFieldSpecified;
        
        private string code_epreuveField;
        
        private System.Nullable<System.DateTime> date_teletransmissionField;
        
        private bool date_teletransmissionFieldSpecified;
        
        private string libelleField;
        
        private bool maj_etatcivil_autoriseeField;
        
        private bool maj_etatcivil_autoriseeFieldSpecified;
        
        private bool photo_obligatoireField;
        
        private bool photo_obligatoireFieldSpecified;
        
        private string statutField;
        
        private string sujetField;
        
        private bool traitement_epreuve_oraleoField;
        
        private bool traitement_epreuve_oraleoFieldSpecified;
        
        private bool visible_par_examinateurField;
        
        private bool visible_par_examinateurFieldSpecified;
        
        private bool visible_par_surveillantField;
        
        private bool visible_par_surveillantFieldSpecified;
        
        public bool besoin_photo {
            get {
                return this.besoin_photoField;
            }
            set {
                this.besoin_photoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool besoin_photoSpecified {
            get {
                return this.besoin_photoFieldSpecified;
            }
            set {
                this.besoin_photoFieldSpecified = value;
            }
        }
        
        public bool besoin_signature {
            get {
                return this.besoin_signatureField;
            }
            set {
                this.besoin_signatureField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool besoin_signatureSpecified {
            get {
                return this.besoin_signatureFieldSpecified;
            }
            set {
                this.besoin_signatureFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string code_epreuve {
            get {
                return this.code_epreuveField;
            }
            set {
                this.code_epreuveField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> date_teletransmission {
            get {
                return this.date_teletransmissionField;
            }
            set {
                this.date_teletransmissionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool date_teletransmissionSpecified {
            get {
                return this.date_teletransmissionFieldSpecified;
            }
            set {
                this.date_teletransmissionFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string libelle {
            get {
                return this.libelleField;
            }
            set {
                this.libelleField = value;
            }
        }
        
        public bool maj_etatcivil_autorisee {
            get {
                return this.maj_etatcivil_autoriseeField;
            }
            set {
                this.maj_etatcivil_autoriseeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool maj_etatcivil_autoriseeSpecified {
            get {
                return this.maj_etatcivil_autoriseeFieldSpecified;
            }
            set {
                this.maj_etatcivil_autoriseeFieldSpecified = value;
            }
        }
        
        public bool photo_obligatoire {
            get {
                return this.photo_obligatoireField;
            }
            set {
                this.photo_obligatoireField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool photo_obligatoireSpecified {
            get {
                return this.photo_obligatoireFieldSpecified;
            }
            set {
                this.photo_obligatoireFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string statut {
            get {
                return this.statutField;
            }
            set {
                this.statutField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string sujet {
            get {
                return this.sujetField;
            }
            set {
                this.sujetField = value;
            }
        }
        
        public bool traitement_epreuve_oraleo {
            get {
                return this.traitement_epreuve_oraleoField;
            }
            set {
                this.traitement_epreuve_oraleoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool traitement_epreuve_oraleoSpecified {
            get {
                return this.traitement_epreuve_oraleoFieldSpecified;
            }
            set {
                this.traitement_epreuve_oraleoFieldSpecified = value;
            }
        }
        
        public bool visible_par_examinateur {
            get {
                return this.visible_par_examinateurField;
            }
            set {
                this.visible_par_examinateurField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool visible_par_examinateurSpecified {
            get {
                return this.visible_par_examinateurFieldSpecified;
            }
            set {
                this.visible_par_examinateurFieldSpecified = value;
            }
        }
        
        public bool visible_par_surveillant {
            get {
                return this.visible_par_surveillantField;
            }
            set {
                this.visible_par_surveillantField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool visible_par_surveillantSpecified {
            get {
                return this.visible_par_surveillantFieldSpecified;
            }
            set {
                this.visible_par_surveillantFieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUATAVIOWcfService.DataContract")]
    public partial class Candidat {
        
        private int code_candidatField;
        
        private bool code_candidatFieldSpecified;

        private System.DateTime date_naissanceField;
        
        private bool date_naissanceFieldSpecified;
        
        private CandidatEpreuve[] epreuvesField;
        
        private int id_candidatField;
        
        private bool id_candidatFieldSpecified;
        
        private int id_langueField;
        
        private bool id_langueFieldSpecified;
        
        private int id_nationaliteField;
        
        private bool id_nationaliteFieldSpecified;
        
        private int id_pays_naissanceField;
        
        private bool id_pays_naissanceFieldSpecified;
        
        private int id_sexeField;
        
        private bool id_sexeFieldSpecified;
        
        private string mailField;
        
        private bool mail_obligatoireField;
        
        private bool mail_obligatoireFieldSpecified;
        
        private string nomField;
        
        private string numero_identiteField;
        
        private bool photo_deja_sauvegardeField;
        
        private bool photo_deja_sauvegardeFieldSpecified;
        
        private byte[] photo_fichierField;
        
        private string photo_fichier_hashField;
        
        private string prenomField;

        public int code_candidat {
            get {
                return this.code_candidatField;
            }
            set {
                this.code_candidatField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool code_candidatSpecified {
            get {
                return this.code_candidatFieldSpecified;
            }
            set {
                this.code_candidatFieldSpecified = value;
            }
        }

        public System.DateTime date_naissance {
            get {
                return this.date_naissanceField;
            }
            set {
                this.date_naissanceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool date_naissanceSpecified {
            get {
                return this.date_naissanceFieldSpecified;
            }
            set {
                this.date_naissanceFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public CandidatEpreuve[] epreuves {
            get {
                return this.epreuvesField;
            }
            set {
                this.epreuvesField = value;
            }
        }
        
        public int id_candidat {
            get {
                return this.id_candidatField;
            }
            set {
                this.id_candidatField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool id_candidatSpecified {
            get {
                return this.id_candidatFieldSpecified;
            }
            set {
                this.id_candidatFieldSpecified = value;
            }
        }
        
        public int id_langue {
            get {
                return this.id_langueField;
            }
            set {
                this.id_langueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool id_langueSpecified {
            get {
                return this.id_langueFieldSpecified;
            }
            set {
                this.id_langueFieldSpecified = value;
            }
        }
        
        public int id_nationalite {
            get {
                return this.id_nationaliteField;
            }
            set {
                this.id_nationaliteField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool id_nationaliteSpecified {
            get {
                return this.id_nationaliteFieldSpecified;
            }
            set {
                this.id_nationaliteFieldSpecified = value;
            }
        }
        
        public int id_pays_naissance {
            get {
                return this.id_pays_naissanceField;
            }
            set {
                this.id_pays_naissanceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool id_pays_naissanceSpecified {
            get {
                return this.id_pays_naissanceFieldSpecified;
            }
            set {
                this.id_pays_naissanceFieldSpecified = value;
            }
        }
        
        public int id_sexe {
            get {
                return this.id_sexeField;
            }
            set {
                this.id_sexeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool id_sexeSpecified {
            get {
                return this.id_sexeFieldSpecified;
            }
            set {
                this.id_sexeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string mail {
            get {
                return this.mailField;
            }
            set {
                this.mailField = value;
            }
        }
        
        public bool mail_obligatoire {
            get {
                return this.mail_obligatoireField;
            }
            set {
                this.mail_obligatoireField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool mail_obligatoireSpecified {
            get {
                return this.mail_obligatoireFieldSpecified;
            }
            set {
                this.mail_obligatoireFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string nom {
            get {
                return this.nomField;
            }
            set {
                this.nomField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string numero_identite {
            get {
                return this.numero_identiteField;
            }
            set {
                this.numero_identiteField = value;
            }
        }
        
        public bool photo_deja_sauvegarde {
            get {
                return this.photo_deja_sauvegardeField;
            }
            set {
                this.photo_deja_sauvegardeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool photo_deja_sauvegardeSpecified {
            get {
                return this.photo_deja_sauvegardeFieldSpecified;
            }
            set {
                this.photo_deja_sauvegardeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true)]
        public byte[] photo_fichier {
            get {
                return this.photo_fichierField;
            }
            set {
                this.photo_fichierField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string photo_fichier_hash {
            get {
                return this.photo_fichier_hashField;
            }
            set {
                this.photo_fichier_hashField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string prenom {
            get {
                return this.prenomField;
            }
            set {
                this.prenomField = value;
            }
        }
    }
}
