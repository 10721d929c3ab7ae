namespace Spark.Utils
{
	using System.IO;

	/// <summary>
	/// Provides structures for constant values.
	/// </summary>
	public static class Constants
	{
		/// <summary>
		/// Application name macro for configuration file.
		/// </summary>
		public const string LOG_APPLICATIONNAME_MACRO = "#{SPARKAPPLICATIONNAME}";

        /// <summary>
        /// Scale values that are probe-supported for Direct Stream operations.
        /// </summary>
        /// <value>
        /// Supported (E400) by Sentir-S/H/XP systems: 1, 1.5, 2, 4, 8, 16
        /// Notes: These same values also obtain equivalent playback speed over MJPEG streams.
        ///        Modal frame rates are assumed to be 30 for MJPEG (not for H.264).
        /// </value>
        public static readonly double[] H264_SCALE_VALUES = new double[] { 
                       1.0, 1.5, 2.0,  4.0,   8.0 ,16.0,
                       1.0, 0.5, 0.25, 0.125,   
                       -4, -8, -16
        };
        
        /// <summary>
        /// Array of supported (E400) playback speeds for the MJPEG codec.
        /// </summary>
        public static readonly double[] MJPEG_SCALE_VALUES = new double[] { 
            1.0, 1.5, 2.0,  4.0,   8.0,  16.0,  32.0,  64.0,  128.0,
            1.0, 0.5, 0.25, 0.125,
            -0.125,-0.25, -0.5, -1, -2.0, -4, -8 , -16 , -32 , -64, -128
        };

    	/// <summary>
        /// Array of values of scales supported by the NorvarenEngine component.
        /// </summary>
        public static readonly float[] SCALES = new float[] { 
                       -128, -64 , -32 , -16, -8 , -4 , -2 , -1.5f ,      -1 ,       -0.5f , -0.25f, -0.125f,
                         0.125f ,0.25f,   0.5f , 1    , 1.5f,    2 ,    4 ,   8 ,   16 ,   32,    64,    128
        };

        /// <summary>
        /// Array of <see cref="float"/> values of scales for interframe codecs (MPEG2, H264).
        /// </summary>
        public static readonly float[] INTERFRAME_SCALE_VALUES = new float[] { 
                        -16    ,-8     , -4    ,
                          0.125f, 0.25f, 0.5f, 1f, 1.5f, 2,    4,      8, 16 
        };

        /// <summary>
        /// Array of <see cref="float"/> values of scales for intraframe codecs (MJPEG).
        /// </summary>
        public static readonly float[] INTRAFRAME_SCALE_VALUES = new float[] { 
                       -128, -64 , -32 , -16, -8 , -4 , -2 , -1, -0.5f, -0.25f, -0.125f, 
                          0.125f, 0.25f,  0.5f,  1,     2,    4,   8,   16 ,  32 , 64 , 128
        };

		/// <summary>
		/// Maximum number of possible opened high quality streams contemporary (on x86 platforms).
		/// </summary>
		public static readonly int MaxNumberOfOpenedHighQualityStreamX86 = 1;

		/// <summary>
		/// File name that defines the common settings for Export, Vision Manager and similar.
		/// </summary>
		public static readonly string CommonSettingsFileName = "CommonSettings.xml";

		/// <summary>
		/// File name that defines the common settings for Spark client suite application (Export, Vision etc.).
		/// </summary>
		public static readonly string CommonSettingsForClientSuitesFileName = "SparkClientsSuiteCommonSettings.xml";

		/// <summary>
		/// File name that defines the common settings for ExportPlayer application.
		/// </summary>
		public static readonly string CommonSettingsForExportPlayer = "SparkExportPlayerCommonSettings.xml";

		/// <summary>
		/// Certificate suffix used to identify the certificates directory.
		/// </summary>
		public static readonly string CERTIFICATE_DIRECTORY_NAME = "Spark Certificates";

		/// <summary>
		/// Default file name for the Norvaren Plugin login parameters
		/// </summary>
		public static readonly string NorvarenPluginLoginParametersFileName = "LoginParameters.xml";

		/// <summary>
		/// Contains the property name which stores the path of the settings.
		/// </summary>
		public static readonly string SETTINGS_FILEPATH_PROPERTYNAME = "SETTINGS_FILEPATH";
	}
}
