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
    internal class Icons {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Icons() {
        }
        
        /// <summary>
        ///   Restituisce la cache ResourceManager utilizzata da questa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Spark.Localization.Icons", typeof(Icons).Assembly);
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
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static System.Drawing.Icon EDITOR_16X16 {
            get {
                object obj = ResourceManager.GetObject("EDITOR_16X16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon EDITOR_256X256 {
            get {
                object obj = ResourceManager.GetObject("EDITOR_256X256", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon EDITOR_32X32 {
            get {
                object obj = ResourceManager.GetObject("EDITOR_32X32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon EDITOR_48X48 {
            get {
                object obj = ResourceManager.GetObject("EDITOR_48X48", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon EDITOR_96X96 {
            get {
                object obj = ResourceManager.GetObject("EDITOR_96X96", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon EDITOR_MULTIRISOLUZIONE {
            get {
                object obj = ResourceManager.GetObject("EDITOR_MULTIRISOLUZIONE", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon EDITOR_MULTIRISOLUZIONE_WINDOW_ICON {
            get {
                object obj = ResourceManager.GetObject("EDITOR_MULTIRISOLUZIONE_WINDOW_ICON", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon PLAYER_16X16 {
            get {
                object obj = ResourceManager.GetObject("PLAYER_16X16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon PLAYER_256X256 {
            get {
                object obj = ResourceManager.GetObject("PLAYER_256X256", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon PLAYER_32X32 {
            get {
                object obj = ResourceManager.GetObject("PLAYER_32X32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon PLAYER_48X48 {
            get {
                object obj = ResourceManager.GetObject("PLAYER_48X48", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon PLAYER_96X96 {
            get {
                object obj = ResourceManager.GetObject("PLAYER_96X96", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon PLAYER_MULTIRISOLUZIONE {
            get {
                object obj = ResourceManager.GetObject("PLAYER_MULTIRISOLUZIONE", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon PLAYER_SERVER_16X16 {
            get {
                object obj = ResourceManager.GetObject("PLAYER_SERVER_16X16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon PLAYER_SERVER_256X256 {
            get {
                object obj = ResourceManager.GetObject("PLAYER_SERVER_256X256", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon PLAYER_SERVER_32X32 {
            get {
                object obj = ResourceManager.GetObject("PLAYER_SERVER_32X32", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon PLAYER_SERVER_48X48 {
            get {
                object obj = ResourceManager.GetObject("PLAYER_SERVER_48X48", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon PLAYER_SERVER_96X96 {
            get {
                object obj = ResourceManager.GetObject("PLAYER_SERVER_96X96", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon PLAYER_SERVER_MULTIRISOLUZIONE {
            get {
                object obj = ResourceManager.GetObject("PLAYER_SERVER_MULTIRISOLUZIONE", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon PLAYER_SERVER_MULTIRISOLUZIONE_WINDOW_ICON {
            get {
                object obj = ResourceManager.GetObject("PLAYER_SERVER_MULTIRISOLUZIONE_WINDOW_ICON", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
    }
}
