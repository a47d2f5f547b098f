namespace dorlaro.res
{
    /// <summary>
    ///   Classe di risorse fortemente tipizzata per la ricerca di stringhe localizzate e così via.
    /// </summary>
    // Generata automaticamente dalla classe StronglyTypedResourceBuilder
    // tramite uno strumento quale ResGen o Visual Studio.
    // Per aggiungere o rimuovere un membro, modificare il file se esistente
    // e rieseguire ResGen per generare nuovamente questa classe oppure
    // aggiornare il progetto VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class AppResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources() {
        }
        
        /// <summary>
        ///   Restituisce l'istanza di ResourceManager nella cache utilizzata da questa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("dorlaro.res.AppResources", typeof(AppResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Esegue l'override della proprietà CurrentUICulture del thread corrente per tutte le
        ///   ricerche di risorse eseguite utilizzando questa classe di risorse fortemente tipizzata.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Indirizzo non trovato.
        /// </summary>
        public static string Alert_AddressNotFound {
            get {
                return ResourceManager.GetString("Alert_AddressNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Attenzione.
        /// </summary>
        public static string Alert_Title {
            get {
                return ResourceManager.GetString("Alert_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Indietro.
        /// </summary>
        public static string Button_Back {
            get {
                return ResourceManager.GetString("Button_Back", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Vai alle news.
        /// </summary>
        public static string DashBoard_GoToNews {
            get {
                return ResourceManager.GetString("DashBoard_GoToNews", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a . 
        /// </summary>
        public static string DashBoard_NewsItem {
            get {
                return ResourceManager.GetString("DashBoard_NewsItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  negozi .
        /// </summary>
        public static string DashBoard_StoreItem {
            get {
                return ResourceManager.GetString("DashBoard_StoreItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Dashboard.
        /// </summary>
        public static string DashBoard_Title {
            get {
                return ResourceManager.GetString("DashBoard_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  utenti .
        /// </summary>
        public static string DashBoard_UserItem {
            get {
                return ResourceManager.GetString("DashBoard_UserItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Si e&apos; verificato un errore durante la comunicazione con il serrver.
        ///Si prega di riprovare.
        /// </summary>
        public static string Error_Generic_Text {
            get {
                return ResourceManager.GetString("Error_Generic_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Attenzione.
        /// </summary>
        public static string Error_Generic_Title {
            get {
                return ResourceManager.GetString("Error_Generic_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nessuna connessione internet.
        ///La funzionalità che stai tentando di utilizzare richiede la connessione ad internet. 
        ///Si prega di riprovare quando il dispositivo sarà connesso alla rete internet.
        /// </summary>
        public static string Error_NotConnected_Text {
            get {
                return ResourceManager.GetString("Error_NotConnected_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nessuna connessione.
        /// </summary>
        public static string Error_NotConnected_Title {
            get {
                return ResourceManager.GetString("Error_NotConnected_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Annulla.
        /// </summary>
        public static string FP_Cancel {
            get {
                return ResourceManager.GetString("FP_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Scannerizza il tuo FingerPrint.
        /// </summary>
        public static string FP_Text {
            get {
                return ResourceManager.GetString("FP_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Finger Print Authentication.
        /// </summary>
        public static string FP_Title {
            get {
                return ResourceManager.GetString("FP_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Please authenticate to proceed.
        /// </summary>
        public static string IOS_PleaseAuthenticateToProceed {
            get {
                return ResourceManager.GetString("IOS_PleaseAuthenticateToProceed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi impronta.
        /// </summary>
        public static string Label_AddFingerprint {
            get {
                return ResourceManager.GetString("Label_AddFingerprint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Svuota cache.
        /// </summary>
        public static string Label_Clear_Cache {
            get {
                return ResourceManager.GetString("Label_Clear_Cache", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a E-mail.
        /// </summary>
        public static string Label_Email {
            get {
                return ResourceManager.GetString("Label_Email", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Attiva notifiche.
        /// </summary>
        public static string Label_EnableNotification {
            get {
                return ResourceManager.GetString("Label_EnableNotification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a FaceId.
        /// </summary>
        public static string Label_FaceId {
            get {
                return ResourceManager.GetString("Label_FaceId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a F.P..
        /// </summary>
        public static string Label_FingerPrint {
            get {
                return ResourceManager.GetString("Label_FingerPrint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Tel.
        /// </summary>
        public static string Label_Tel {
            get {
                return ResourceManager.GetString("Label_Tel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a TouchId.
        /// </summary>
        public static string Label_TouchId {
            get {
                return ResourceManager.GetString("Label_TouchId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esci.
        /// </summary>
        public static string Login_BtnExit {
            get {
                return ResourceManager.GetString("Login_BtnExit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Dimenticata?.
        /// </summary>
        public static string Login_BtnForgot {
            get {
                return ResourceManager.GetString("Login_BtnForgot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Invia.
        /// </summary>
        public static string Login_BtnForgotSend {
            get {
                return ResourceManager.GetString("Login_BtnForgotSend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Entra.
        /// </summary>
        public static string Login_BtnLogin {
            get {
                return ResourceManager.GetString("Login_BtnLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nuova registrazione.
        /// </summary>
        public static string Login_BtnRegister {
            get {
                return ResourceManager.GetString("Login_BtnRegister", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a E-Mail.
        /// </summary>
        public static string Login_LabelEmail {
            get {
                return ResourceManager.GetString("Login_LabelEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Login.
        /// </summary>
        public static string Login_LabelLogin {
            get {
                return ResourceManager.GetString("Login_LabelLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Password.
        /// </summary>
        public static string Login_LabelPassword {
            get {
                return ResourceManager.GetString("Login_LabelPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Password dimenticata?.
        /// </summary>
        public static string Login_LabelRecovery {
            get {
                return ResourceManager.GetString("Login_LabelRecovery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Username o Password errata.
        ///Ricordiamo che sono case sensitive.
        /// </summary>
        public static string Login_LoginFailed {
            get {
                return ResourceManager.GetString("Login_LoginFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Si prega di inserire una Password.
        /// </summary>
        public static string Login_LoginFailed_SetPwd {
            get {
                return ResourceManager.GetString("Login_LoginFailed_SetPwd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Si prega di inserire uno Username.
        /// </summary>
        public static string Login_LoginFailed_SetUser {
            get {
                return ResourceManager.GetString("Login_LoginFailed_SetUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a L&apos;indirizzo e-mail non è valido.
        /// </summary>
        public static string Login_RecoveryEmailNotValid {
            get {
                return ResourceManager.GetString("Login_RecoveryEmailNotValid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Si è verificato un errore durante il recupero della password
        ///Si prega di riprovare.
        /// </summary>
        public static string Login_RecoveryKO {
            get {
                return ResourceManager.GetString("Login_RecoveryKO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Una nuova password è stata inviata al tuo indirizzo e-mail.
        /// </summary>
        public static string Login_RecoveryOK {
            get {
                return ResourceManager.GetString("Login_RecoveryOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci email.
        /// </summary>
        public static string Login_TextEmail_Placeholder {
            get {
                return ResourceManager.GetString("Login_TextEmail_Placeholder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Si prega di inserire un indirizzo e-mail valido per il recupero della password.
        /// </summary>
        public static string Login_TextForgotSend {
            get {
                return ResourceManager.GetString("Login_TextForgotSend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci Login.
        /// </summary>
        public static string Login_TextLogin_Placeholder {
            get {
                return ResourceManager.GetString("Login_TextLogin_Placeholder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci password.
        /// </summary>
        public static string Login_TextPassword_Placeholder {
            get {
                return ResourceManager.GetString("Login_TextPassword_Placeholder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Login.
        /// </summary>
        public static string Login_Title {
            get {
                return ResourceManager.GetString("Login_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Altro.
        /// </summary>
        public static string Menu_Account {
            get {
                return ResourceManager.GetString("Menu_Account", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Home.
        /// </summary>
        public static string Menu_Home {
            get {
                return ResourceManager.GetString("Menu_Home", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Menu.
        /// </summary>
        public static string Menu_Menu {
            get {
                return ResourceManager.GetString("Menu_Menu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ok.
        /// </summary>
        public static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a La concessione dei permessi richiesti per l&apos;accesso alla foto camera e alle foto non permette il caricamento del documento.
        ///Si prega di riprovare in seguito.
        /// </summary>
        public static string Permission_CantContinue {
            get {
                return ResourceManager.GetString("Permission_CantContinue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Permessi rifiutati.
        /// </summary>
        public static string Permission_Denied_Title {
            get {
                return ResourceManager.GetString("Permission_Denied_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Abbiamo bisogno di sapere dove ti trovi.
        ///Consenti all&apos;accesso alla tua posizione per continuare a utilizzare la funzione richiesta.
        /// </summary>
        public static string Permission_Location {
            get {
                return ResourceManager.GetString("Permission_Location", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Dacci il permesso di usare la geolocalizzazione per continuare.
        ///Altrimenti la tua richiesta non potrà essere gestita correttamente.
        /// </summary>
        public static string Permission_Location_CantContinue {
            get {
                return ResourceManager.GetString("Permission_Location_CantContinue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Permission Service.
        /// </summary>
        public static string Permission_Title {
            get {
                return ResourceManager.GetString("Permission_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a qr_code.
        /// </summary>
        public static string QrCode_IconText {
            get {
                return ResourceManager.GetString("QrCode_IconText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a La registrazione è avvenuta con successo.
        ///Ricordiamo che la procedura è soggetta a verifica da parte nostra. (2-3 giorni lavorativi).
        ///Ti informeremo appena possibile di conferma o meno.
        /// </summary>
        public static string Register_ActivationOk {
            get {
                return ResourceManager.GetString("Register_ActivationOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esci.
        /// </summary>
        public static string Register_BtnExit {
            get {
                return ResourceManager.GetString("Register_BtnExit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Registrami.
        /// </summary>
        public static string Register_BtnRegister {
            get {
                return ResourceManager.GetString("Register_BtnRegister", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il Codice fiscale non è valido.
        /// </summary>
        public static string Register_CFInvalid {
            get {
                return ResourceManager.GetString("Register_CFInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ditta.
        /// </summary>
        public static string Register_Company {
            get {
                return ResourceManager.GetString("Register_Company", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ragione sociale.
        /// </summary>
        public static string Register_CompanyName {
            get {
                return ResourceManager.GetString("Register_CompanyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il campo ragione sociale è obbligatorio.
        /// </summary>
        public static string Register_CompanyNameInvalid {
            get {
                return ResourceManager.GetString("Register_CompanyNameInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Conferma Password.
        /// </summary>
        public static string Register_ConfirmPassword {
            get {
                return ResourceManager.GetString("Register_ConfirmPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a E-mail.
        /// </summary>
        public static string Register_Email {
            get {
                return ResourceManager.GetString("Register_Email", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il campo e-mail non è valido.
        /// </summary>
        public static string Register_EmailInvalid {
            get {
                return ResourceManager.GetString("Register_EmailInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a C.F..
        /// </summary>
        public static string Register_FC {
            get {
                return ResourceManager.GetString("Register_FC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Privato.
        /// </summary>
        public static string Register_Individual {
            get {
                return ResourceManager.GetString("Register_Individual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nome.
        /// </summary>
        public static string Register_Name {
            get {
                return ResourceManager.GetString("Register_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il campo nome non è valido.
        /// </summary>
        public static string Register_NameInvalid {
            get {
                return ResourceManager.GetString("Register_NameInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Password.
        /// </summary>
        public static string Register_Password {
            get {
                return ResourceManager.GetString("Register_Password", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il campo password non è valido.
        ///Assicurarsi di inserire la conferma password.
        /// </summary>
        public static string Register_PasswordInvalid {
            get {
                return ResourceManager.GetString("Register_PasswordInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il campo password non corrisponde con il campo conferma password.
        ///Riprova nuovamente ad inserire la password.
        /// </summary>
        public static string Register_PasswordMissmatchInvalid {
            get {
                return ResourceManager.GetString("Register_PasswordMissmatchInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Informazioni sul trattamento dei dati personali.
        /// </summary>
        public static string Register_Privacy {
            get {
                return ResourceManager.GetString("Register_Privacy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Cognome.
        /// </summary>
        public static string Register_SurName {
            get {
                return ResourceManager.GetString("Register_SurName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il campo cognome non è valido.
        /// </summary>
        public static string Register_SurnameInvalid {
            get {
                return ResourceManager.GetString("Register_SurnameInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Registrazione.
        /// </summary>
        public static string Register_Title {
            get {
                return ResourceManager.GetString("Register_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Partita IVA.
        /// </summary>
        public static string Register_VATCode {
            get {
                return ResourceManager.GetString("Register_VATCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a La partita IVA non è valida.
        /// </summary>
        public static string Register_VATInvalid {
            get {
                return ResourceManager.GetString("Register_VATInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Login abilitato in attesa di attivazione.
        ///Riceverai a breve una mail con le indicazioni per attivare il tuo account.
        /// </summary>
        public static string Register_WaitForActivation {
            get {
                return ResourceManager.GetString("Register_WaitForActivation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Login abilitato in attesa di verifica.
        ///Controlla le tue mail per avere le informazioni relative all&apos;attivazione del tuo account.
        /// </summary>
        public static string Register_WaitForVerify {
            get {
                return ResourceManager.GetString("Register_WaitForVerify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a search.
        /// </summary>
        public static string Search_IconText {
            get {
                return ResourceManager.GetString("Search_IconText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci codice prodotto.
        /// </summary>
        public static string Search_PlaceHolder {
            get {
                return ResourceManager.GetString("Search_PlaceHolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Impostazioni e server.
        /// </summary>
        public static string Settings_Title {
            get {
                return ResourceManager.GetString("Settings_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a share.
        /// </summary>
        public static string Share_IconText {
            get {
                return ResourceManager.GetString("Share_IconText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Clienti.
        /// </summary>
        public static string StoreMap_Customers {
            get {
                return ResourceManager.GetString("StoreMap_Customers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Vai.
        /// </summary>
        public static string StoreMap_GoTo {
            get {
                return ResourceManager.GetString("StoreMap_GoTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mappa.
        /// </summary>
        public static string StoreMap_Map {
            get {
                return ResourceManager.GetString("StoreMap_Map", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Negozi.
        /// </summary>
        public static string StoreMap_Stores {
            get {
                return ResourceManager.GetString("StoreMap_Stores", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Dove siamo.
        /// </summary>
        public static string StoreMap_Title {
            get {
                return ResourceManager.GetString("StoreMap_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Riempi tutti i dati, anche quelli mancanti, e procedi con l&apos;invio..
        /// </summary>
        public static string Upload_Label_Description {
            get {
                return ResourceManager.GetString("Upload_Label_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a E-mail:.
        /// </summary>
        public static string Upload_Label_Email {
            get {
                return ResourceManager.GetString("Upload_Label_Email", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nome:.
        /// </summary>
        public static string Upload_Label_Name {
            get {
                return ResourceManager.GetString("Upload_Label_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Errore fotocamera.
        /// </summary>
        public static string Upload_Label_NoCamera {
            get {
                return ResourceManager.GetString("Upload_Label_NoCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a La fotocamera non è supportata in questo dispositivo.
        /// </summary>
        public static string Upload_Label_NoCamera_Text {
            get {
                return ResourceManager.GetString("Upload_Label_NoCamera_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a inserisci-email@here.com.
        /// </summary>
        public static string Upload_Label_PH_Email {
            get {
                return ResourceManager.GetString("Upload_Label_PH_Email", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci il nome.
        /// </summary>
        public static string Upload_Label_PH_Name {
            get {
                return ResourceManager.GetString("Upload_Label_PH_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci il cognome.
        /// </summary>
        public static string Upload_Label_PH_SurName {
            get {
                return ResourceManager.GetString("Upload_Label_PH_SurName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Scegli da libreria.
        /// </summary>
        public static string Upload_Label_Pick {
            get {
                return ResourceManager.GetString("Upload_Label_Pick", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Cognome:.
        /// </summary>
        public static string Upload_Label_SurName {
            get {
                return ResourceManager.GetString("Upload_Label_SurName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Scatta una foto.
        /// </summary>
        public static string Upload_Label_TakePhoto {
            get {
                return ResourceManager.GetString("Upload_Label_TakePhoto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Invia.
        /// </summary>
        public static string Upload_Label_Upload {
            get {
                return ResourceManager.GetString("Upload_Label_Upload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Rimborsa!.
        /// </summary>
        public static string Upload_Title {
            get {
                return ResourceManager.GetString("Upload_Title", resourceCulture);
            }
        }
    }
}
