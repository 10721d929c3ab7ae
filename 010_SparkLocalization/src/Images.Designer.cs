namespace Spark.Localization {
    /// <summary>
    ///   Classe di risorse fortemente tipizzata per la ricerca di stringhe localizzate e così via.
    /// </summary>
    // Questa classe è stata generata automaticamente dalla classe StronglyTypedResourceBuilder.
    // tramite uno strumento quale ResGen o Visual Studio.
    // Per aggiungere o rimuovere un membro, modificare il file con estensione ResX ed eseguire nuovamente ResGen
    // con l'opzione /str oppure ricompilare il progetto VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Images {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Images() {
        }
        
        /// <summary>
        ///   Restituisce la cache ResourceManager utilizzata da questa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Spark.Localization.Images", typeof(Images).Assembly);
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
        
        public static System.Drawing.Bitmap CCTV {
            get {
                object obj = ResourceManager.GetObject("CCTV", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Config_ClientSpashScreenWithoutTrama {
            get {
                object obj = ResourceManager.GetObject("Config_ClientSpashScreenWithoutTrama", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Config_ClientSpashScreenWithTrama {
            get {
                object obj = ResourceManager.GetObject("Config_ClientSpashScreenWithTrama", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap EDITOR_16X16 {
            get {
                object obj = ResourceManager.GetObject("EDITOR_16X16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap EDITOR_256X256 {
            get {
                object obj = ResourceManager.GetObject("EDITOR_256X256", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap EDITOR_32X32 {
            get {
                object obj = ResourceManager.GetObject("EDITOR_32X32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap EDITOR_48X48 {
            get {
                object obj = ResourceManager.GetObject("EDITOR_48X48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap EDITOR_96X96 {
            get {
                object obj = ResourceManager.GetObject("EDITOR_96X96", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap EDITOR_LOGO {
            get {
                object obj = ResourceManager.GetObject("EDITOR_LOGO", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap EDITOR_SPLASH_BACKGROUND {
            get {
                object obj = ResourceManager.GetObject("EDITOR_SPLASH_BACKGROUND", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap LOGO_SPARK_BIANCO {
            get {
                object obj = ResourceManager.GetObject("LOGO_SPARK_BIANCO", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap LOGO_SPARK_BIANCO1 {
            get {
                object obj = ResourceManager.GetObject("LOGO_SPARK_BIANCO1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap LogoSpark {
            get {
                object obj = ResourceManager.GetObject("LogoSpark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap PLAYER_16X16 {
            get {
                object obj = ResourceManager.GetObject("PLAYER_16X16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap PLAYER_256X256 {
            get {
                object obj = ResourceManager.GetObject("PLAYER_256X256", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap PLAYER_32X32 {
            get {
                object obj = ResourceManager.GetObject("PLAYER_32X32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap PLAYER_48X48 {
            get {
                object obj = ResourceManager.GetObject("PLAYER_48X48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap PLAYER_96X96 {
            get {
                object obj = ResourceManager.GetObject("PLAYER_96X96", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap PLAYER_LOGO {
            get {
                object obj = ResourceManager.GetObject("PLAYER_LOGO", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap PLAYER_SERVER_16X16 {
            get {
                object obj = ResourceManager.GetObject("PLAYER_SERVER_16X16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap PLAYER_SERVER_256X256 {
            get {
                object obj = ResourceManager.GetObject("PLAYER_SERVER_256X256", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap PLAYER_SERVER_32X32 {
            get {
                object obj = ResourceManager.GetObject("PLAYER_SERVER_32X32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap PLAYER_SERVER_48X48 {
            get {
                object obj = ResourceManager.GetObject("PLAYER_SERVER_48X48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap PLAYER_SERVER_96X96 {
            get {
                object obj = ResourceManager.GetObject("PLAYER_SERVER_96X96", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap PLAYER_SERVER_LOGO {
            get {
                object obj = ResourceManager.GetObject("PLAYER_SERVER_LOGO", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap PLAYER_SERVER_SPLASH_BACKGROUND {
            get {
                object obj = ResourceManager.GetObject("PLAYER_SERVER_SPLASH_BACKGROUND", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap PLAYER_SPLASH_BACKGROUND {
            get {
                object obj = ResourceManager.GetObject("PLAYER_SPLASH_BACKGROUND", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Sfondo_A {
            get {
                object obj = ResourceManager.GetObject("Sfondo_A", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Sfondo_B {
            get {
                object obj = ResourceManager.GetObject("Sfondo_B", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Sfondo_C {
            get {
                object obj = ResourceManager.GetObject("Sfondo_C", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Sfondo_E {
            get {
                object obj = ResourceManager.GetObject("Sfondo_E", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap sfondo_Nosfumanto {
            get {
                object obj = ResourceManager.GetObject("sfondo_Nosfumanto", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap sfondo_NosfumantoAbout {
            get {
                object obj = ResourceManager.GetObject("sfondo_NosfumantoAbout", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap spark_clientSpashScreenWithoutTrama {
            get {
                object obj = ResourceManager.GetObject("spark_clientSpashScreenWithoutTrama", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap spark_clientSpashScreenWithTrama {
            get {
                object obj = ResourceManager.GetObject("spark_clientSpashScreenWithTrama", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Spark_grafica_software_trasp {
            get {
                object obj = ResourceManager.GetObject("Spark_grafica_software_trasp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Spark_grafica_software_trasp_02 {
            get {
                object obj = ResourceManager.GetObject("Spark_grafica_software_trasp_02", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Spark_grafica_software03 {
            get {
                object obj = ResourceManager.GetObject("Spark_grafica_software03", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap SPARK_LOGO {
            get {
                object obj = ResourceManager.GetObject("SPARK_LOGO", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap SPARK_LOGO_COMPLETO {
            get {
                object obj = ResourceManager.GetObject("SPARK_LOGO_COMPLETO", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Icon SPARK_LOGO1 {
            get {
                object obj = ResourceManager.GetObject("SPARK_LOGO1", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
    }
}
