namespace SysaRen.Droid.fr.norrevia.interfacesteo {

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUATAVIOWcfService.DataContract")]
    public class Document {
        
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
        
        /// <remarks/>
        public System.DateTime date_maj {
            get {
                return this.date_majField;
            }
            set {
                this.date_majField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool date_majSpecified {
            get {
                return this.date_majFieldSpecified;
            }
            set {
                this.date_majFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string extension {
            get {
                return this.extensionField;
            }
            set {
                this.extensionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true)]
        public byte[] fichier {
            get {
                return this.fichierField;
            }
            set {
                this.fichierField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string fichier_hash {
            get {
                return this.fichier_hashField;
            }
            set {
                this.fichier_hashField = value;
            }
        }
        
        /// <remarks/>
        public int id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool idSpecified {
            get {
                return this.idFieldSpecified;
            }
            set {
                this.idFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string libelle {
            get {
                return this.libelleField;
            }
            set {
                this.libelleField = value;
            }
        }
        
        /// <remarks/>
        public bool visible_par_examinateur {
            get {
                return this.visible_par_examinateurField;
            }
            set {
                this.visible_par_examinateurField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool visible_par_examinateurSpecified {
            get {
                return this.visible_par_examinateurFieldSpecified;
            }
            set {
                this.visible_par_examinateurFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool visible_par_surveillant {
            get {
                return this.visible_par_surveillantField;
            }
            set {
                this.visible_par_surveillantField = value;
            }
        }
        
        /// <remarks/>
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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUATAVIOWcfService.DataContract")]
    public class Version {
        
        private System.DateTime date_majField;

        private bool date_majFieldSpecified;
        
        private string extensionField;
        
        private byte[] fichierField;
        
        private string fichier_hashField;
        
        private string libelleField;
        
        /// <remarks/>
        public System.DateTime date_maj {
            get {
                return this.date_majField;
            }
            set {
                this.date_majField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool date_majSpecified {
            get {
                return this.date_majFieldSpecified;
            }
            set {
                this.date_majFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string extension {
            get {
                return this.extensionField;
            }
            set {
                this.extensionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true)]
        public byte[] fichier {
            get {
                return this.fichierField;
            }
            set {
                this.fichierField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string fichier_hash {
            get {
                return this.fichier_hashField;
            }
            set {
                this.fichier_hashField = value;
            }
        }
        
        /// <remarks/>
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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUATAVIOWcfService.DataContract")]
    public class CandidatEpreuve {
        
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
        
        /// <remarks/>
        public bool besoin_photo {
            get {
                return this.besoin_photoField;
            }
            set {
                this.besoin_photoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool besoin_photoSpecified {
            get {
                return this.besoin_photoFieldSpecified;
            }
            set {
                this.besoin_photoFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool besoin_signature {
            get {
                return this.besoin_signatureField;
            }
            set {
                this.besoin_signatureField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool besoin_signatureSpecified {
            get {
                return this.besoin_signatureFieldSpecified;
            }
            set {
                this.besoin_signatureFieldSpecified = value;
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
        public System.Nullable<System.DateTime> date_teletransmission {
            get {
                return this.date_teletransmissionField;
            }
            set {
                this.date_teletransmissionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool date_teletransmissionSpecified {
            get {
                return this.date_teletransmissionFieldSpecified;
            }
            set {
                this.date_teletransmissionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string libelle {
            get {
                return this.libelleField;
            }
            set {
                this.libelleField = value;
            }
        }
        
        /// <remarks/>
        public bool maj_etatcivil_autorisee {
            get {
                return this.maj_etatcivil_autoriseeField;
            }
            set {
                this.maj_etatcivil_autoriseeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool maj_etatcivil_autoriseeSpecified {
            get {
                return this.maj_etatcivil_autoriseeFieldSpecified;
            }
            set {
                this.maj_etatcivil_autoriseeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool photo_obligatoire {
            get {
                return this.photo_obligatoireField;
            }
            set {
                this.photo_obligatoireField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool photo_obligatoireSpecified {
            get {
                return this.photo_obligatoireFieldSpecified;
            }
            set {
                this.photo_obligatoireFieldSpecified = value;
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
        public string sujet {
            get {
                return this.sujetField;
            }
            set {
                this.sujetField = value;
            }
        }
        
        /// <remarks/>
        public bool traitement_epreuve_oraleo {
            get {
                return this.traitement_epreuve_oraleoField;
            }
            set {
                this.traitement_epreuve_oraleoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool traitement_epreuve_oraleoSpecified {
            get {
                return this.traitement_epreuve_oraleoFieldSpecified;
            }
            set {
                this.traitement_epreuve_oraleoFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool visible_par_examinateur {
            get {
                return this.visible_par_examinateurField;
            }
            set {
                this.visible_par_examinateurField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool visible_par_examinateurSpecified {
            get {
                return this.visible_par_examinateurFieldSpecified;
            }
            set {
                this.visible_par_examinateurFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool visible_par_surveillant {
            get {
                return this.visible_par_surveillantField;
            }
            set {
                this.visible_par_surveillantField = value;
            }
        }
        
        /// <remarks/>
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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUATAVIOWcfService.DataContract")]
    public class Candidat {
        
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
        
        /// <remarks/>
        public int code_candidat {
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
        public System.DateTime date_naissance {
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
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public CandidatEpreuve[] epreuves {
            get {
                return this.epreuvesField;
            }
            set {
                this.epreuvesField = value;
            }
        }
        
        /// <remarks/>
        public int id_candidat {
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
        public int id_langue {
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
        public int id_nationalite {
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
        public int id_pays_naissance {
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
        public int id_sexe {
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
        public bool mail_obligatoire {
            get {
                return this.mail_obligatoireField;
            }
            set {
                this.mail_obligatoireField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool mail_obligatoireSpecified {
            get {
                return this.mail_obligatoireFieldSpecified;
            }
            set {
                this.mail_obligatoireFieldSpecified = value;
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
        public bool photo_deja_sauvegarde {
            get {
                return this.photo_deja_sauvegardeField;
            }
            set {
                this.photo_deja_sauvegardeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool photo_deja_sauvegardeSpecified {
            get {
                return this.photo_deja_sauvegardeFieldSpecified;
            }
            set {
                this.photo_deja_sauvegardeFieldSpecified = value;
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
    }
}
