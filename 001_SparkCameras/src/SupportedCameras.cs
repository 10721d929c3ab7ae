/*
 * Keeps an in-memory catalog of camera brands and models and answers lookups against it; each
 * model ties a product code and model Guid to the camera, SDK and DTO types to create, plus its
 * default stream encoders. GetAllSupportedCameras builds a new catalog on each call.
 * SupportedCamerasRepository builds one lazily, runs it through SupportedCamerasFilter, and caches
 * it until a different filter is assigned. Static lookups use that cache, while the instance
 * GetCameraModel, GetCameraBrand and GetCameraSeries overloads search their own Brands. Guid
 * lookups throw on a miss; product-code lookups match case-insensitively, then by edit distance of
 * up to three, else return null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using Topics.Radical.Linq;
using Spark.Client.Sdk;
using Spark.DAL.ObjectModel;
using Spark.Interop.MediaData;
using Spark.Sdk.Cameras.Atomic;
using Spark.Sdk.Cameras.Generic;
using Spark.Sdk.Cameras.Legacy;
using Spark.Utils.Algorithms;
using Spark.Utils.Extensions;

namespace Spark.Cameras
{
  /// <summary>
  /// Instances are plain containers of brands. The catalog objects come from GetAllSupportedCameras
  /// or from whatever the filter's Filter call returns, and the nested static classes supply the
  /// identifiers and codes that the catalog entries carry.
  /// </summary>
  public class SupportedCameras
  {
    /// <summary>
    /// Brand identifiers held as static readonly fields, so every read returns the same parsed
    /// value. The brand built in GetAllSupportedCameras takes its CameraBrandId from here.
    /// </summary>
    public static class CameraBrandIds
    {
      public static readonly Guid SPARK = new Guid("5A9491C3-7AEF-4D3A-8328-07F47862E655");
      public static readonly Guid AXIS = new Guid("E3293BED-DA34-44B5-9491-65538D646D16");
      public static readonly Guid DALLMEIER = new Guid("3B25D106-2D39-40AB-A071-BB73635336DF");
      public static readonly Guid CNB = new Guid("96FE41E1-1A1A-446F-AAB4-8E74574DEE9F");
      public static readonly Guid BOSCH = new Guid("E8CE19CC-AE59-4B9B-9978-6F43887C55FF");
      public static readonly Guid DYNACOLOR = new Guid("5A7E16FA-D89E-4739-9C39-15784003BF94");
      public static readonly Guid LILIN = new Guid("F267ECBF-2EBE-4F15-8937-1ED9F110BCB2");
      public static readonly Guid DAHUA = new Guid("E3738CE8-7840-43C2-92C8-4FF8B668325C");
      public static readonly Guid ZAVIO = new Guid("43F0A404-0371-4AC8-AD73-025A8892B1AB");
      public static readonly Guid GENERIC = new Guid("DCAB21FD-8995-4FBF-A789-F82BB98A2F95");

    }

    public static class CameraModelIds
    {
      public static Guid SPARK_NORVAREN_20000 { get {return new Guid("A40FD26F-840C-4346-8FF6-5811BC091F8D"); }  }
      /// <summary>
      /// SPARK_ATOMIC_RTSP and SPARK_ATOMIC label the Norvaren Rtsp and Norvaren 12000 catalog
      /// models, which share one product code. Only these ids tell the two apart, because an exact
      /// product-code match returns Norvaren 12000, the model that comes first in the catalog list.
      /// </summary>
      public static Guid SPARK_ATOMIC_RTSP { get { return new Guid("13483f38-df96-4449-b4d5-19feb60c1294"); } }
      public static Guid SPARK_ATOMIC { get { return new Guid("AA2E7606-7801-450E-AA94-17E5BC5992CB"); } }
      public static Guid @KIARA_2MP_12MM_1_0 { get { return new Guid("A574D3FD-E0D3-4521-83AE-5C968196A90D"); } }
      public static Guid @KIARA_2MP_22MM_1_0 { get { return new Guid("7D87C2BC-7755-42C0-8660-67AE9259A5B4"); } }
      public static Guid @KIARA_5MP_10MM_1_0 { get { return new Guid("8929BA9A-2F99-4CB8-9596-CFA548B83F21"); } }
      public static Guid @KIARA_8MP_10MM_1_0 { get { return new Guid("71BAA30D-E806-41E6-95E6-61694CDBC6E3"); } }
      public static Guid @MIRA_2MP_12MM_1_0 { get { return new Guid("E061A22A-A47F-4D36-B8B2-84A1A617B01F"); } }
      public static Guid @MIRA_2MP_22MM_1_0 { get { return new Guid("B12DBCBD-5237-49E8-B9A4-8D698BEF7807"); } }
      public static Guid @MIRA_5MP_10MM_1_0 { get { return new Guid("FFC6E207-926B-4D28-90F9-4C9999EA4194"); } }
      public static Guid @MIRA_8MP_10MM_1_0 { get { return new Guid("E52C31CB-7DD3-4D4B-84F4-F70B647ACE7D"); } }
      public static Guid @LUMINA_2MP_135MM_1_0 { get { return new Guid("3C1CE1C6-BD2C-4978-B881-BBD469F56EA4"); } }
      public static Guid BULLET_2MP { get { return new Guid("EF5B8CE0-4A60-4A0D-A5F6-2DECC4711C15"); } }
      public static Guid BULLET_5MP { get { return new Guid("525B0DC9-A23D-412E-AEC9-FA2377AEFCB6"); } }
      public static Guid DOME_2MP { get { return new Guid("294E2A9A-197A-4F60-8D6F-F44236483C1F"); } }
      public static Guid SPARK_SRCF25100VPTZ { get { return new Guid("7bc64c14-32f2-4431-936c-b1ecc51d2111"); } }
      public static Guid SPARK_SRCF26110BULLET { get { return new Guid("23ca1b65-278a-4653-91e9-85b5277c3261"); } }
      public static Guid SPARK_SRCF24110FVDOMEIR { get { return new Guid("5ab6a2d3-0761-4d78-8fba-2c9c444e726c"); } }
      public static Guid SPARK_SRCF23120VMINIDOME { get { return new Guid("c8803070-dde3-4737-b52a-582b14ee9e3a"); } }
      public static Guid SPARK_SRCF22100VDOME { get { return new Guid("97aabbd9-a177-4594-af09-286a125a8a54"); } }
      public static Guid SPARK_SRCF21100CAMERA { get { return new Guid("cc18de26-b3e2-4c8f-a749-69ffc89ad203"); } }
      public static Guid SPARK_STREAMER { get { return new Guid("A297BEE9-CE8A-403F-ACDA-44AA6E1AE85D"); } }
      public static Guid SPARK_IMAGE_FILE_SEQUENCE { get { return new Guid("7AD953D5-0380-43B0-A893-52E4145C3981"); } }
      public static Guid SPARK_ATOMIC_IMAGE_FILE_SEQUENCE { get { return new Guid("BAB3F3FF-1725-4FCC-A3F9-502142B4DE8A"); } }
      public static Guid SPARK_BINARY_IMAGE_FILE_SEQUENCE { get { return new Guid("2E51BB85-1B93-4719-8950-F48A8455ACB1"); } }
      /// <summary>
      /// The archive model in the catalog has no ProductCode, so this id is the only way the
      /// lookups in this class can reach it.
      /// </summary>
      public static Guid SPARK_ARCHIVE { get { return new Guid("4FFA9034-2697-4458-B9A9-9DB686B68371"); } }
      public static Guid SPARK_PROTOCOL_SAMPLE_DEVICE { get { return new Guid("E384BE71-814F-4BED-B87D-F882F26CCEC6"); } }
      /// <summary>
      /// The id that GetCameraModelIdByProductCodeForSparkProtocol returns when neither a
      /// product-code match nor a property-name match is found.
      /// </summary>
      public static Guid SPARK_PROTOCOL_GENERIC { get { return new Guid("5F9EA58D-0973-4C18-81CC-D96598544563"); } }
      public static Guid SPARK_PROTOCOL_MICROSOFT { get { return new Guid("209FA0AF-DD1D-46A7-9416-F1199D64350E"); } }
      /// <summary>
      /// Reached through GetProductCode, which maps the model string NORVAREN 2.0 to the code
      /// SPARK_PROTOCOL_NORVAREN_20000. The Spark-protocol lookup then resolves that code through
      /// this property's name.
      /// </summary>
      public static Guid SPARK_PROTOCOL_NORVAREN_20000 { get { return new Guid("6CF76694-10B8-4D81-9848-63EA0F898C94"); } }
      public static Guid AXIS_P1346 { get { return new Guid("198081D0-FB63-4278-BD90-776D3F745BA5"); } }
      public static Guid AXIS_P1347 { get { return new Guid("C8E99E8D-3D96-4A14-9D44-9CD1F55105E4"); } }
      public static Guid AXIS_P1343 { get { return new Guid("133299A4-E306-4C36-83F5-21E402E21B06"); } }
      public static Guid DALLMEIER_DDF4910HDV { get { return new Guid("2EA067A1-D778-4CD2-89DA-7A1D6E07092C"); } }
      public static Guid DALLMEIER_DDF4500HD { get { return new Guid("3E359D12-A341-4EAC-9DEA-F082024E1201"); } }
      public static Guid DALLMEIER_DDF4910HDDNIR { get { return new Guid("2D651217-F53D-4DBC-BF83-D207874D81ED"); } }
      public static Guid CNB_IGP1000FEU1 { get { return new Guid("5CF82D5A-2828-40D1-A32B-E91F74E4115E"); } }
      public static Guid CNB_IGP1030KC3 { get { return new Guid("C2D66767-DA1F-4E13-8D6E-6BBBDE63BE21"); } }
      public static Guid BOSCH_FLEXYDOMENDC455V0911B { get { return new Guid("B0041EF3-F17F-456A-88F7-326DC2CBD8EE"); } }
      public static Guid DYNACOLOR_NA083FISHEYE { get { return new Guid("01E1BBA9-F0D9-459C-A71A-96A54CE07A1C"); } }
      public static Guid DYNACOLOR_NH82030F3PTZ30X { get { return new Guid("D6B5B16C-9070-4FB9-864F-A7CDC84006BB"); } }
      public static Guid DYNACOLOR_NH82018F1PTZ18X { get { return new Guid("309CD82E-E31E-4562-9884-E708EBE3EABC"); } }
      public static Guid DYNACOLOR_NH083BOX18X { get { return new Guid("61EA425C-C18A-4CF3-8A4B-1B6BDAB152D0"); } }
      public static Guid DYNACOLOR_NV073BOX3X { get { return new Guid("244C89D2-AA10-43CA-866D-79B9C1A3BD0F"); } }
      public static Guid DYNACOLOR_NA053 { get { return new Guid("A1964844-34B3-4F5E-BAA5-7A7C6E74BDFA"); } }
      public static Guid DYNACOLOR_NV053 { get { return new Guid("F5959F27-C39A-4C49-8895-BEC77F0CA637"); } }
      public static Guid DYNACOLOR_X0S66 { get { return new Guid("7C33B857-B9A7-4AAE-A2B7-3A9ECA8A7610"); } }
      public static Guid DYNACOLOR_X076 { get { return new Guid("C435CB53-7DB2-4DA6-BB11-B026098F9D62"); } }
      public static Guid DYNACOLOR_X0S7A { get { return new Guid("A1683863-B690-42CA-8014-08487CB4B58D"); } }
      public static Guid DYNACOLOR_X0S7M { get { return new Guid("A6FB68D8-4607-4648-B860-7EA60A61E3CE"); } }
      public static Guid DYNACOLOR_Z4S96 { get { return new Guid("66AC72A3-3270-47AB-A69A-D6BBB8E799D2"); } }
      public static Guid LILIN_BULLET_IR { get { return new Guid("41644E94-B057-4F56-BB2C-37A67537B22D"); } }
      public static Guid LILIN_MINIDOME { get { return new Guid("5B26654F-38EA-4697-91E8-768C32532357"); } }
      public static Guid GENERIC_RTSP { get { return new Guid("7F75CC55-8170-43ED-91B2-B88C61CA9543"); } }
      public static Guid DAHUA_SD63220SHNPTZ { get { return new Guid("185A794C-8122-48C7-BAFD-FAE773BE2A37"); } }
      public static Guid DAHUA_IPCHFW5200CBULLET { get { return new Guid("86701424-077B-4232-8118-D468A1139A42"); } }
      public static Guid DAHUA_PCHDBW5200PMINIDOME { get { return new Guid("C9EB69CF-BE1A-4F3F-9EFC-ECCD3D15E748"); } }
      public static Guid ZAVIO_B8520 { get { return new Guid("717FD5A9-48C3-4022-9D71-03198613C13D"); } }
      public static Guid ZAVIO_B8220 { get { return new Guid("E15442B1-D075-453D-AF39-8E25AFD1FAA6"); } }
      public static Guid ZAVIO_B6330 { get { return new Guid("C34552A1-E17F-44B7-88CD-7722050451E4"); } }
      public static Guid ZAVIO_KIARA_2000 { get { return new Guid("4C9A63E8-78AA-425C-B594-E5D16AE82C32"); } }
      public static Guid ZAVIO_KIARA_5000 { get { return new Guid("39707B2C-9E92-4DCC-977C-15F4B141DFE8"); } }

      /// <summary>
      /// Lists the names of the public static properties of CameraModelIds through the
      /// GetPropertyNamesOf extension. These are exactly the strings that GetModelIdByName accepts
      /// as input.
      /// </summary>
      internal static IEnumerable<string> GetAll()
      {
        return typeof(CameraModelIds).GetPropertyNamesOf(BindingFlags.Static | BindingFlags.Public, false);
      }

      /// <summary>
      /// Resolves a property name such as SPARK_PROTOCOL_GENERIC to its Guid by reflection. The
      /// name match is case-sensitive because BindingFlags.IgnoreCase is not passed. An unknown
      /// name makes GetProperty return null, so the GetValue call on it throws. That failure, a
      /// null name, or any other error is rethrown as a plain Exception wrapping the cause, so
      /// callers can only detect a miss by catching Exception.
      /// </summary>
      [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
      internal static Guid GetModelIdByName(string guidName)
      {
        Guid cameraModelIdFromCameraModelIds = Guid.Empty;

        try
        {
          cameraModelIdFromCameraModelIds = (Guid)typeof(CameraModelIds).GetProperty(guidName, BindingFlags.Static | BindingFlags.Public).GetValue(null, null);
        }
        catch (Exception e)
        {
          throw new Exception("Failed to get specified Guid from CameraModelIds", e);
        }

        return cameraModelIdFromCameraModelIds;
      }
    }

    // ReSharper disable InconsistentNaming

    public static class ProductCodes
    {
      /// <summary>
      /// Product code strings that catalog models carry in ProductCode and that
      /// FindCameraModelByProductCode compares case-insensitively. NORVAREN_12000 is assigned to
      /// both Norvaren 12000 and Norvaren Rtsp in the catalog.
      /// </summary>
      public const string NORVAREN_20000 = "SR-C-U20-NORVAREN-M";
      public const string NORVAREN_12000 = "SR-C-U56600-S";
      public const string KIARA_2MP_12MM = "SR-C-S2-KIARA-V12-IR";
      public const string KIARA_2MP_22MM = "SR-C-S2-KIARA-V22-IR";
      public const string KIARA_5MP_10MM = "SR-C-S5-KIARA-V10-IR";
      public const string KIARA_8MP_10MM = "SR-C-S8-KIARA-V10-IR";
      public const string MIRA_2MP_12MM = "SR-C-S2-MIRA-V12-IR";
      public const string MIRA_2MP_22MM = "SR-C-S2-MIRA-V22-IR";
      public const string MIRA_5MP_10MM = "SR-C-S5-MIRA-V10-IR";
      public const string MIRA_8MP_10MM = "SR-C-S8-MIRA-V10-IR";
      public const string LUMINA_2MP_135MM = "SR-C-S2-LUMINA-V135-IR";
      public const string Bullet_2MP_12MM = "SR-C-E2-B1-V12-IR";
      public const string Bullet_5MP_10MM = "SR-C-E5-B2-V10-IR";
      public const string Dome_2MP_F3 = "SR-C-E2-D1-F3-IR";
      public const string ZAVIO_5MP = "B8520";
      public const string ZAVIO_3MP = "B6330";
      public const string ZAVIO_2MP = "B8220";
      public const string ZAVIO_KIARA_2000 = "KIARA 2000";
      public const string ZAVIO_KIARA_5000 = "KIARA 5000";
      /// <summary>
      /// These four codes have the shape GetProductCode produces, SPARK_PROTOCOL_ followed by an
      /// upper-cased vendor or model. Each one also equals a CameraModelIds property name, which
      /// lets GetCameraModelIdByProductCodeForSparkProtocol fall back to the name lookup when no
      /// catalog model carries the code.
      /// </summary>
      public const string SPARK_PROTOCOL_SAMPLE_DEVICE = "SPARK_PROTOCOL_SAMPLE_DEVICE";
      public const string SPARK_PROTOCOL_GENERIC = "SPARK_PROTOCOL_GENERIC";
      public const string SPARK_PROTOCOL_MICROSOFT = "SPARK_PROTOCOL_MICROSOFT";
      public const string SPARK_PROTOCOL_NORVAREN_20000 = "SPARK_PROTOCOL_NORVAREN_20000";
      public const string SRCF25100VPTZ = "SR-C-F25100-V";
      public const string SRCF26110BULLET = "Spark SR-C-F26110";
      public const string SRCF24110FVDOMEIR = "SR-C-F24110-FV";
      public const string SRCF23120VMINIDOME = "SR-C-F23120-V";
      public const string SRCF22100VDOME = "SR-C-F22100-V";
      public const string SRCF21100CAMERA = "SR-C-F21100";
    }

    /// <summary>
    /// Display names for products. The catalog writes its ProductName values as string literals
    /// rather than referencing these constants, so editing a constant here does not change what
    /// catalog models report.
    /// </summary>
    public static class ProductNames
    {
      public const string NORVAREN_20000 = "Norvaren 20000 (Bullet)";
      public const string NORVAREN_12000 = "Norvaren 12000";
      public const string KIARA_2MP_12MM = "Kiara 2MP-12mm (Bullet)";
      public const string KIARA_2MP_22MM = "Kiara 2MP-22mm (Bullet)";
      public const string KIARA_5MP_10MM = "Kiara 5MP-10mm (Bullet)";
      public const string KIARA_8MP_10MM = "Kiara 8MP-10mm (Bullet)";
      public const string MIRA_2MP_12MM = "Mira 2MP-12mm (Dome)";
      public const string MIRA_2MP_22MM = "Mira 2MP-22mm (Dome)";
      public const string MIRA_5MP_10MM = "Mira 5MP-10mm (Dome)";
      public const string MIRA_8MP_10MM = "Mira 8MP-10mm (Dome)";
      public const string LUMINA_2MP_135MM = "Lumina 2MP-135mm (PTZ)";
      public const string Dome_2MP_F3 = "Dome 2MP-F3";
      public const string Bullet_2MP_12MM = "Bullet 2MP-12mm";
      public const string Bullet_5MP_10MM = "Bullet 5MP-10mm";
      public const string ZAVIO_5MP = "5MP Bullet Camera";
      public const string ZAVIO_3MP = "3MP Bullet Camera";
      public const string ZAVIO_2MP = "2MP Bullet Camera";
      public const string ZAVIO_KIARA_2000 = "KIARA 2000";
      public const string ZAVIO_KIARA_5000 = "KIARA 5000";
      public const string SPARK_PROTOCOL_SAMPLE_DEVICE = "Sample Device Camera";
      public const string SPARK_PROTOCOL_GENERIC = "Generic Camera";
      public const string SPARK_PROTOCOL_MICROSOFT = "Microsoft Webcam Camera";
      public const string SPARK_PROTOCOL_NORVAREN_20000 = "Norvaren 20000";
    }


    /// <summary>
    /// Cached, filtered catalog shared by every static lookup. It stays null until
    /// SupportedCamerasRepository is first read, and it is replaced whenever a different filter
    /// instance is assigned.
    /// </summary>
    static SupportedCameras supportedCamerasRepository = null;
    /// <summary>
    /// The filter applied whenever the cache is built; it starts as a NoFilter instance.
    /// </summary>
    static ISupportedCamerasFilter supportedCamerasFilter = new NoFilter();

    // ReSharper restore InconsistentNaming

    public SupportedCameras()
    {
      // Starting with an empty list means lookups on a new instance see no brands rather than a
      // null list. On that empty list the First-based Guid lookups throw
      // InvalidOperationException, while the product-code lookup returns null.
      Brands = new List<CameraBrand>();
    }


    /// <summary>
    /// Settable so that the catalog initializer in GetAllSupportedCameras can supply the full list
    /// in one assignment.
    /// </summary>
    public List<CameraBrand> Brands { get; set; }

    /// <summary>
    /// Unlike the lazy getter below, assigning a new filter rebuilds the cache straight away
    /// instead of waiting for the next read.
    /// </summary>
    public static ISupportedCamerasFilter SupportedCamerasFilter
    {
      get { return supportedCamerasFilter; }
      set
      {
        // Compares by reference, not Equals. Reassigning the same instance keeps the cached
        // catalog, while any distinct instance, even one that compares equal, triggers a rebuild.
        if (!ReferenceEquals(supportedCamerasFilter, value))
        {
          supportedCamerasFilter = value;
          // A fresh unfiltered catalog is built here, so the new filter always starts from the
          // full list and never from the previous filter's output. Encoder Uids come from
          // Guid.NewGuid during the build, so they differ from those in the catalog being
          // replaced.
          supportedCamerasRepository = supportedCamerasFilter.Filter(GetAllSupportedCameras());
        }
      }
    }

    public static SupportedCameras SupportedCamerasRepository
    {
      get 
      {
        // Lazy build on first read; after that the same object is returned until the filter setter
        // replaces it.
        if (supportedCamerasRepository == null)
        {
          // Goes through the SupportedCamerasFilter property, so the filter currently in force is
          // the one applied.
          supportedCamerasRepository = SupportedCamerasFilter.Filter(GetAllSupportedCameras());
        }

        return supportedCamerasRepository;
      }
    }


    /// <summary>
    /// Finds the brand that holds the id, then the model inside that brand, searching this
    /// instance's Brands. Both steps use First, so an unknown id throws InvalidOperationException
    /// instead of returning null.
    /// </summary>
    public CameraModel GetCameraModel(Guid cameraModelId)
    {
      return GetCameraBrand(cameraModelId).Models.First(m => m.CameraModelId == cameraModelId);
    }


    /// <summary>
    /// Flattens every brand's models in brand order before matching. Unlike the Guid overload, a
    /// miss returns null, and so do null, empty or whitespace codes.
    /// </summary>
    public CameraModel GetCameraModel(string productCode)
    {
      return FindCameraModelByProductCode(Brands.SelectMany(b => b.Models), productCode);
    }


    /// <summary>
    /// Rejects a null model explicitly, then matches by the model's id. A model whose id is in no
    /// brand of this instance makes the Guid overload throw.
    /// </summary>
    public CameraBrand GetCameraBrand(CameraModel cameraModel)
    {
      if (cameraModel == null) throw new ArgumentNullException("cameraModel");

      return GetCameraBrand(cameraModel.CameraModelId);
    }


    public CameraBrand GetCameraBrand(Guid cameraModelId)
    {
      // Returns the first brand whose Models list contains the id, so if two brands listed the
      // same id, the earlier brand would win. No match throws InvalidOperationException.
      return Brands.First(b => b.Models.Exists(m => m.CameraModelId == cameraModelId));
    }


    public CameraSeries GetCameraSeries(Guid cameraModelId)
    {
      // An unknown id throws inside GetCameraModel before Series is read.
      return GetCameraModel(cameraModelId).Series;
    }


    public CameraSeries GetCameraSeries(string productCode)
    {
      // When no model matches the code, GetCameraModel returns null and reading Series on it
      // throws NullReferenceException. Callers must therefore pass a code that resolves.
      return GetCameraModel(productCode).Series;
    }


    /// <summary>
    /// Does not use this instance's Brands. It forwards to the static GetCameraIconByProductCode,
    /// which searches the shared repository and falls back to the default icon on any failure.
    /// </summary>
    public StreamGeometry GetCameraIcon(string productCode)
    {
      return GetCameraIconByProductCode(productCode);
    }


    #region Static Methods

    public static CameraBrand GetCameraBrandByCameraModelId(Guid cameraModelId)
    {
      // Same search as the instance GetCameraBrand(Guid), but against the shared filtered
      // repository, so models removed by the filter are not found and cause
      // InvalidOperationException.
      return SupportedCamerasRepository.Brands.First(b => b.Models.Exists(m => m.CameraModelId == cameraModelId));
    }


    public static CameraModel GetCameraModelById(Guid cameraModelId)
    {
      // Brand then model, both through First on the shared repository; an id missing from the
      // filtered catalog throws.
      return SupportedCamerasRepository.GetCameraBrand(cameraModelId).Models.First(m => m.CameraModelId == cameraModelId);
    }


    public static CameraModel GetCameraModelByProductCode(string productCode)
    {
      // Matches against every model of every brand in the shared repository and returns null when
      // nothing is exact or within three edits.
      return FindCameraModelByProductCode(SupportedCamerasRepository.Brands.SelectMany(b => b.Models), productCode);
    }


    public static CameraSeries GetCameraSeriesById(Guid cameraModelId)
    {
      // Throws for an id that is not in the filtered catalog.
      return GetCameraModelById(cameraModelId).Series;
    }


    public static CameraSeries GetCameraSeriesByProductCode(string productCode)
    {
      // A code that matches no model leaves a null model, and reading Series on it throws
      // NullReferenceException.
      return GetCameraModelByProductCode(productCode).Series;
    }

    /// <summary>
    /// Adds a second layer of wrapping. A miss surfaces as an Exception whose InnerException is the
    /// one thrown by CameraModelIds.GetModelIdByName, and that one in turn wraps the reflection
    /// failure.
    /// </summary>
    public static Guid GetCameraModelIdByName(string cameraModelIdName)
    {
      try
      {
        return CameraModelIds.GetModelIdByName(cameraModelIdName);
      }
      catch (Exception e)
      {
        throw new Exception("Failed to get specified Guid from CameraModelIds", e);
      }
    }


    public static Guid GetCameraModelIdByProductCode(string productCode)
    {
      // Null or whitespace-only codes throw ArgumentNullException here, even though
      // GetCameraModelByProductCode would simply return null for them.
      if (String.IsNullOrWhiteSpace(productCode))
      {
        throw new ArgumentNullException("productCode");
      }

      // Uses the same exact-then-fuzzy match as the other product-code lookups, so a near miss can
      // still return a real id.
      var cameraModel = GetCameraModelByProductCode(productCode);
      if (cameraModel != null)
        return cameraModel.CameraModelId;

      // A non-blank code that matches nothing yields Guid.Empty rather than an exception.
      return Guid.Empty;
    }


    public static IEnumerable<string> GetAllCameraModelIdNames()
    {
      // Exposes the internal name list so that callers can see which strings
      // GetCameraModelIdByName accepts.
      return CameraModelIds.GetAll();
    }


    /// <summary>
    /// Builds a SPARK_PROTOCOL_ product code from a device's vendor and model strings. For example,
    /// vendor Microsoft with model (Any) gives SPARK_PROTOCOL_MICROSOFT, any vendor with model
    /// Norvaren 2.0 gives SPARK_PROTOCOL_NORVAREN_20000, and model Cam-1 gives
    /// SPARK_PROTOCOL_CAM-1. No trimming is done, so spaces in the model stay inside the code.
    /// </summary>
    public static string GetProductCode(string vendor, string model)
    {
      string productCode = String.Empty;

      // The vendor is used only when the model is blank or is the (any) placeholder in any letter
      // case. The vendor is then upper-cased, so a null vendor on this branch throws
      // NullReferenceException.
      if ((String.IsNullOrWhiteSpace(model)) || (model.ToLowerInvariant() == "(any)"))
      {
        productCode = String.Format("SPARK_PROTOCOL_{0}", vendor.ToUpperInvariant());
      }
      else
      {
        // Holds the model string upper-cased with the invariant culture and not trimmed. It is
        // both compared and formatted below.
        var vendorUpperTrimmed = model.ToUpperInvariant();

        // The one model string given a mapping of its own. Its result matches
        // ProductCodes.SPARK_PROTOCOL_NORVAREN_20000 and the CameraModelIds property of the same
        // name.
        if (vendorUpperTrimmed == "NORVAREN 2.0")
        {
          productCode = "SPARK_PROTOCOL_NORVAREN_20000";
        }
        else
        {
          productCode = String.Format("SPARK_PROTOCOL_{0}", vendorUpperTrimmed);
        }
      }

      if (String.IsNullOrWhiteSpace(productCode))
      {
        productCode = "SPARK_PROTOCOL_GENERIC";
      }

      return productCode;
    }

    /// <summary>
    /// Resolves a Spark-protocol product code to a model id and never returns Guid.Empty. The order
    /// is: catalog match by product code, then CameraModelIds property name, then
    /// SPARK_PROTOCOL_GENERIC. For example, SPARK_PROTOCOL_MICROSOFT matches the Microsoft Webcam
    /// model by code. SPARK_PROTOCOL_NORVAREN_20000 matches no catalog model within three edits, so
    /// the name lookup returns that property's id. SPARK_PROTOCOL_FOO fails both and gets the
    /// generic id.
    /// </summary>
    public static Guid GetCameraModelIdByProductCodeForSparkProtocol(string productCode)
    {
      // For SparkProtocol, we have to do some guessing

      Guid cameraModelId = Guid.Empty;

      // First, try by productCode
      try
      {
        // A blank code throws ArgumentNullException here and lands in the catch below. A non-blank
        // miss returns Guid.Empty and goes straight on to the name lookup.
        cameraModelId = GetCameraModelIdByProductCode(productCode);
        if (cameraModelId == Guid.Empty)
        {
          // Name matching is case-sensitive, so a code that differs from a property name only in
          // letter case fails here. If this lookup throws, control also jumps to the catch.
          cameraModelId = GetCameraModelIdByName(productCode);
        }
      }
      catch (Exception)
      {
        // It is OK if we couldn't find a camera model Id by product code

        // Second, try by model name (ignoring the productCode)
        try
        {
          // Reached after an exception from either lookup above, so with the same input the name
          // lookup may run a second time. For a blank code this is its first attempt.
          cameraModelId = GetCameraModelIdByName(productCode);
        }
        catch (Exception)
        {
          // Give up
          cameraModelId = CameraModelIds.SPARK_PROTOCOL_GENERIC;
        }
      }

      // Final guard for the never-Empty result, whichever path above produced the value.
      if (cameraModelId == Guid.Empty)
      {
        // No luck. Still no model found for the productCode (which probably was a model anyway).
        // Give up and use generic.

        cameraModelId = CameraModelIds.SPARK_PROTOCOL_GENERIC;
      }

      return cameraModelId;
    }

    public static Guid GetCameraModelIdByVendorAndModel(string vendor, string model)
    {
      // Returns Guid.Empty when the derived code matches nothing, because it skips the name-lookup
      // and generic fallbacks of GetCameraModelIdByProductCodeForSparkProtocol. A null vendor with
      // a blank model throws inside GetProductCode.
      return GetCameraModelIdByProductCode( GetProductCode(vendor, model) );
    }


    // This method is used to handle the case where the camera pack used generates nice product codes
    // but the .icam file generated by camera manager does not honor this and then, the product code
    // stored in the database does not match the product code read from the camera itself.
    static CameraModel FindCameraModelByProductCode(IEnumerable<CameraModel> models, string productCode)
    {
      // Callers pass every model of every brand, in list order, so that order decides which model
      // an exact match returns first. Null, empty or whitespace codes return null straight away,
      // and models without a ProductCode, such as Spark Archive, are skipped by both passes.
      if (String.IsNullOrWhiteSpace(productCode)) return null;

      // Lowercased once with the invariant culture so that the exact pass and the distance pass
      // both compare case-insensitively.
      string productCodeLower = productCode.ToLowerInvariant();

      // First, check exact match
      CameraModel result = models.FirstOrDefault(m => m.ProductCode != null && m.ProductCode.ToLowerInvariant() == productCodeLower);

      // The fuzzy pass runs only when no exact match exists, so an exact match always beats a
      // closer-looking alternative.
      if (result == null)
      {
        // Ok, no exact match found, try a little harder

        // Compute the distances to the productCode of each camera
        Dictionary<CameraModel, int> cameraModelsDistances = new Dictionary<CameraModel, int>();
        // Records each coded model's edit distance to the requested code; Dictionary.Add would
        // throw if the same model object appeared twice in the sequence. For example,
        // SR-C-S2-KIARA-V12 is three edits from sr-c-s2-kiara-v12-ir (the missing -ir) and at
        // least four from every other catalog code, so Kiara 2MP-12mm is chosen. Kiara and Mira
        // codes of equal resolution and lens are only two edits apart, so a garbled code can come
        // within three of both.
        models.Where(m => m.ProductCode != null).ForEach(m => cameraModelsDistances.Add(m, StringAlgorithms.LevenshteinDistance(m.ProductCode.ToLowerInvariant(), productCodeLower)));

        // If any of those distances is less than or equal to 3, we accept it as a match.
        if (cameraModelsDistances.Values.Any(v => v <= 3))
        {
          // Because at least one distance is 3 or less, the minimum is too, so the chosen model
          // always lies within the threshold.
          result = cameraModelsDistances.MinBy(kvp => kvp.Value).Key;
        }
      }

      // Null when the exact pass failed and every distance exceeded three, including when the
      // model sequence is empty.
      return result;
    }


    #region Obsolete
    /// <summary>
    /// Chooses an icon for a device from its Vendor and ProductCode. The ONVIF test comes first, so
    /// an ONVIF device gets the generic icon even when it reports a product code.
    /// </summary>
    public static StreamGeometry GetCameraIcon(IDevice device)
    {
      // Vendor comparison ignores case, so onvif and Onvif take this branch as well.
      if ((device != null) && (!String.IsNullOrEmpty(device.Vendor)) && device.Vendor.Equals("ONVIF", StringComparison.InvariantCultureIgnoreCase))
      {
        return CameraSeriesExtension.GetGenericCameraIcon();
      }

      // A device with a product code goes through the repository lookup. An unknown code there
      // yields the default icon, not the generic one returned on the other branches.
      if ((device != null) && (!String.IsNullOrEmpty(device.ProductCode)))
      {
        return GetCameraIconByProductCode(device.ProductCode);
      }

      // A null device, or one with neither the ONVIF vendor nor a product code, ends here.
      return CameraSeriesExtension.GetGenericCameraIcon();
    }

    /// <summary>
    /// Any exception during the lookup yields the default icon instead of propagating. That
    /// includes a null model from an unmatched code, a failure while building the repository, and a
    /// failure reading Icon.
    /// </summary>
    public static StreamGeometry GetCameraIconByProductCode(string productCode)
    {
      try
      {
        return GetCameraModelByProductCode(productCode).Icon;
      }
      catch (Exception)
      {
        return CameraSeriesExtension.GetDefaultCameraIcon();
      }
    }
    /// <summary>
    /// Pass-through kept so callers can ask this class for the generic icon directly.
    /// </summary>
    public static StreamGeometry GetGenericCameraIcon()
    {
      return CameraSeriesExtension.GetGenericCameraIcon();
    }
    #endregion

    #endregion

    /// <summary>
    /// Builds the complete, unfiltered catalog as a new object graph on every call: one brand,
    /// whose Models order is the order the product-code matches scan. Each model binds a product
    /// code and model id to a camera type, an SDK type and a DTO type, plus DefaultEncoders, each
    /// pairing a display name with a StreamId and acquisition parameters. Every encoder Uid comes
    /// from Guid.NewGuid, so two builds never share encoder Uids.
    /// </summary>
    static SupportedCameras GetAllSupportedCameras()
    {
      SupportedCameras sc =
      new SupportedCameras()
      {
        Brands = new List<CameraBrand>()
        {
          new CameraBrand()
          {
            // The single brand in the catalog; its CameraBrandId is CameraBrandIds.SPARK.
            Name = "Spark",
            CameraBrandId = CameraBrandIds.SPARK,
            Models = new List<CameraModel>() 
            {
              new CameraModel()
              {
                // First model in the list. It uses LegacyV1Sdk with LiveCamera and the Camera DTO,
                // the same three types as the twelve Kiara, Mira, Lumina, Bullet and Dome models
                // further down.
                ProductName = "Norvaren 20000 (Bullet)",
                ProductCode = ProductCodes.NORVAREN_20000,
                Series = CameraSeries.Norvaren2,
                CameraModelId = CameraModelIds.SPARK_NORVAREN_20000,
                CameraType = typeof(LiveCamera),
                CameraSdkType = typeof(LegacyV1Sdk),
                CameraDtoType = typeof(Camera),
                DefaultEncoders = new List<MediaSourceEncoder>()
                {
                  new MediaSourceEncoder()
                  {
                    // Two encoders whose StreamId does not follow the digit in the path: Live high
                    // quality reads media1.sdp with StreamId 2, and Live low quality reads
                    // media2.sdp with StreamId 1. The same pair repeats for each LegacyV1Sdk model
                    // below.
                    Uid = Guid.NewGuid(),
                    Name = "Live high quality",
                    AcquisitionParameters = new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media1.sdp"
                      }
                    },
                    StreamId = "2"
                  },
                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Live low quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media2.sdp"
                      }
                    },
                    StreamId = "1"
                  }
                }
              },
              new CameraModel()
              {
                ProductName = "Norvaren 12000",
                ProductCode = ProductCodes.NORVAREN_12000,
                Series = CameraSeries.Norvaren2,
                CameraModelId = CameraModelIds.SPARK_ATOMIC,
                LatestTestedFirmwareVersion = new CameraFirmwareVersion("01.47.00", new DateTime(1970,1,1)),
                CameraType = typeof(AtomicVideoDownloadCamera),
                CameraSdkType = typeof(AtomicSdk),
                CameraDtoType = typeof(SparkVideoDownloadCamera),
                DefaultEncoders = new List<MediaSourceEncoder>()
                {
                  new MediaSourceEncoder()
                  {
                    // Norvaren 12000 uses AtomicSdk with seven encoders. Live streams 0 to 3 use
                    // media.sdp?id=N with StreamId equal to N and leave Protocol unset. Recorded
                    // streams 4 to 6 use only ?id=N and set Protocol to RTSP explicitly. It comes
                    // before Norvaren Rtsp, so an exact match on their shared product code returns
                    // this model.
                    Uid = Guid.NewGuid(),
                    Name = "Live low quality",
                    AcquisitionParameters = new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media.sdp?id=2"
                      }
                    },
                    StreamId = "2"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Live medium quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media.sdp?id=1"
                      }
                    },
                    StreamId = "1"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Live high quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media.sdp?id=3"
                      }
                    },
                    StreamId = "3"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Live floating window",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media.sdp?id=0"
                      }
                    },
                    StreamId = "0"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Recorded low quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "?id=5",
                        Protocol = StreamProtocol.RTSP
                      }
                    },
                    StreamId = "5"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Recorded high quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "?id=4",
                        Protocol = StreamProtocol.RTSP
                      }
                    },
                    StreamId = "4"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Recorded thumbnails",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "?id=6",
                        Protocol = StreamProtocol.RTSP
                      }
                    },
                    StreamId = "6"
                  },

                }
              },
              new CameraModel()
              {
                ProductName = "Norvaren Rtsp",
                ProductCode = ProductCodes.NORVAREN_12000,
                Series = CameraSeries.Norvaren,
                CameraModelId = CameraModelIds.SPARK_ATOMIC_RTSP,
                LatestTestedFirmwareVersion = new CameraFirmwareVersion("01.47.00", new DateTime(1970,1,1)),
                CameraType = typeof(AtomicCamera),
                CameraSdkType = typeof(AtomicSdk),
                CameraDtoType = typeof(SparkCamera),
                DefaultEncoders = new List<MediaSourceEncoder>()
                {
                  new MediaSourceEncoder()
                  {
                    // Norvaren Rtsp shares Norvaren 12000's product code but differs in Series
                    // (Norvaren rather than Norvaren2), in camera type (AtomicCamera) and in DTO
                    // type (SparkCamera). Every path here is media.sdp?id=N except the thumbnails,
                    // which read thumbnails.sdp?id=6, and no encoder sets Protocol. In practice it
                    // is reached by its SPARK_ATOMIC_RTSP id.
                    Uid = Guid.NewGuid(),
                    Name = "Live low quality",
                    AcquisitionParameters = new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media.sdp?id=2"
                      }
                    },
                    StreamId = "2"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Live medium quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media.sdp?id=1"
                      }
                    },
                    StreamId = "1"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Live high quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media.sdp?id=3"
                      }
                    },
                    StreamId = "3"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Live floating window",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media.sdp?id=0"
                      }
                    },
                    StreamId = "0"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Recorded low quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media.sdp?id=5"
                      },
                    },
                    StreamId = "5"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Recorded high quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media.sdp?id=4"
                      }
                    },
                    StreamId = "4"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Recorded thumbnails",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "thumbnails.sdp?id=6"
                      }
                    },
                    StreamId = "6"
                  },
                }
              },
              new CameraModel()
              {
                ProductName = "Kiara 2MP-12mm (Bullet)",
                ProductCode = ProductCodes.KIARA_2MP_12MM,
                Series = CameraSeries.Kiara,
                CameraModelId = CameraModelIds.KIARA_2MP_12MM_1_0,
                CameraType = typeof(LiveCamera),
                CameraSdkType = typeof(LegacyV1Sdk),
                CameraDtoType = typeof(Camera),
                DefaultEncoders = new List<MediaSourceEncoder>()
                {
                  new MediaSourceEncoder()
                  {
                    // Kiara 2MP-12mm, the first of twelve LegacyV1Sdk models that each repeat the
                    // media1/media2 encoder pair with StreamIds 2 and 1. Its code differs from
                    // Kiara 2MP-22mm by one character, so a code one substitution away from both
                    // is equally close to each.
                    Uid = Guid.NewGuid(),
                    Name = "Live high quality",
                    AcquisitionParameters = new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media1.sdp"
                      }
                    },
                    StreamId = "2"
                  },
                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Live low quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media2.sdp"
                      }
                    },
                    StreamId = "1"
                  }
                }
              },
              new CameraModel()
              {
                ProductName = "Kiara 2MP-22mm (Bullet)",
                ProductCode = ProductCodes.KIARA_2MP_22MM,
                Series = CameraSeries.Kiara,
                CameraModelId = CameraModelIds.KIARA_2MP_22MM_1_0,
                CameraType = typeof(LiveCamera),
                CameraSdkType = typeof(LegacyV1Sdk),
                CameraDtoType = typeof(Camera),
                DefaultEncoders = new List<MediaSourceEncoder>()
                {
                  new MediaSourceEncoder()
                  {
                    // Kiara 2MP-22mm. Apart from product code, model id and product name, it is
                    // identical to the previous Kiara entry.
                    Uid = Guid.NewGuid(),
                    Name = "Live high quality",
                    AcquisitionParameters = new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media1.sdp"
                      }
                    },
                    StreamId = "2"
                  },
                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Live low quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media2.sdp"
                      }
                    },
                    StreamId = "1"
                  }
                }
              },
              new CameraModel()
              {
                ProductName = "Kiara 5MP-10mm (Bullet)",
                ProductCode = ProductCodes.KIARA_5MP_10MM,
                Series = CameraSeries.Kiara,
                CameraModelId = CameraModelIds.KIARA_5MP_10MM_1_0,
                CameraType = typeof(LiveCamera),
                CameraSdkType = typeof(LegacyV1Sdk),
                CameraDtoType = typeof(Camera),
                DefaultEncoders = new List<MediaSourceEncoder>()
                {
                  new MediaSourceEncoder()
                  {
                    // Kiara 5MP-10mm. Its code and Kiara 8MP-10mm's differ only in the resolution
                    // digit.
                    Uid = Guid.NewGuid(),
                    Name = "Live high quality",
                    AcquisitionParameters = new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media1.sdp"
                      }
                    },
                    StreamId = "2"
                  },
                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Live low quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media2.sdp"
                      }
                    },
                    StreamId = "1"
                  }
                }
              },
              new CameraModel()
              {
                ProductName = "Kiara 8MP-10mm (Bullet)",
                ProductCode = ProductCodes.KIARA_8MP_10MM,
                Series = CameraSeries.Kiara,
                CameraModelId = CameraModelIds.KIARA_8MP_10MM_1_0,
                CameraType = typeof(LiveCamera),
                CameraSdkType = typeof(LegacyV1Sdk),
                CameraDtoType = typeof(Camera),
                DefaultEncoders = new List<MediaSourceEncoder>()
                {
                  new MediaSourceEncoder()
                  {
                    // Kiara 8MP-10mm, the last Kiara entry. It keeps Series Kiara and the same
                    // encoder pair.
                    Uid = Guid.NewGuid(),
                    Name = "Live high quality",
                    AcquisitionParameters = new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media1.sdp"
                      }
                    },
                    StreamId = "2"
                  },
                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Live low quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media2.sdp"
                      }
                    },
                    StreamId = "1"
                  }
                }
              },
              new CameraModel()
              {
                ProductName = "Mira 2MP-12mm (Dome)",
                ProductCode = ProductCodes.MIRA_2MP_12MM,
                Series = CameraSeries.Mira,
                CameraModelId = CameraModelIds.MIRA_2MP_12MM_1_0,
                CameraType = typeof(LiveCamera),
                CameraSdkType = typeof(LegacyV1Sdk),
                CameraDtoType = typeof(Camera),
                DefaultEncoders = new List<MediaSourceEncoder>()
                {
                  new MediaSourceEncoder()
                  {
                    // Mira 2MP-12mm, first of the Mira entries with Series Mira. Each Mira code is
                    // two edits from the Kiara code with the same resolution and lens.
                    Uid = Guid.NewGuid(),
                    Name = "Live high quality",
                    AcquisitionParameters = new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media1.sdp"
                      }
                    },
                    StreamId = "2"
                  },
                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Live low quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media2.sdp"
                      }
                    },
                    StreamId = "1"
                  }
                }
              },
              new CameraModel()
              {
                ProductName = "Mira 2MP-22mm (Dome)",
                ProductCode = ProductCodes.MIRA_2MP_22MM,
                Series = CameraSeries.Mira,
                CameraModelId = CameraModelIds.MIRA_2MP_22MM_1_0,
                CameraType = typeof(LiveCamera),
                CameraSdkType = typeof(LegacyV1Sdk),
                CameraDtoType = typeof(Camera),
                DefaultEncoders = new List<MediaSourceEncoder>()
                {
                  new MediaSourceEncoder()
                  {
                    // Mira 2MP-22mm. Same types and encoders as the other Mira entries.
                    Uid = Guid.NewGuid(),
                    Name = "Live high quality",
                    AcquisitionParameters = new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media1.sdp"
                      }
                    },
                    StreamId = "2"
                  },
                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Live low quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media2.sdp"
                      }
                    },
                    StreamId = "1"
                  }
                }
              },
              new CameraModel()
              {
                ProductName = "Mira 5MP-10mm (Dome)",
                ProductCode = ProductCodes.MIRA_5MP_10MM,
                Series = CameraSeries.Mira,
                CameraModelId = CameraModelIds.MIRA_5MP_10MM_1_0,
                CameraType = typeof(LiveCamera),
                CameraSdkType = typeof(LegacyV1Sdk),
                CameraDtoType = typeof(Camera),
                DefaultEncoders = new List<MediaSourceEncoder>()
                {
                  new MediaSourceEncoder()
                  {
                    // Mira 5MP-10mm. Its code differs from Mira 8MP-10mm's by one character.
                    Uid = Guid.NewGuid(),
                    Name = "Live high quality",
                    AcquisitionParameters = new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media1.sdp"
                      }
                    },
                    StreamId = "2"
                  },
                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Live low quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media2.sdp"
                      }
                    },
                    StreamId = "1"
                  }
                }
              },
              new CameraModel()
              {
                ProductName = "Mira 8MP-10mm (Dome)",
                ProductCode = ProductCodes.MIRA_8MP_10MM,
                Series = CameraSeries.Mira,
                CameraModelId = CameraModelIds.MIRA_8MP_10MM_1_0,
                CameraType = typeof(LiveCamera),
                CameraSdkType = typeof(LegacyV1Sdk),
                CameraDtoType = typeof(Camera),
                DefaultEncoders = new List<MediaSourceEncoder>()
                {
                  new MediaSourceEncoder()
                  {
                    // Mira 8MP-10mm, the last Mira entry.
                    Uid = Guid.NewGuid(),
                    Name = "Live high quality",
                    AcquisitionParameters = new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media1.sdp"
                      }
                    },
                    StreamId = "2"
                  },
                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Live low quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media2.sdp"
                      }
                    },
                    StreamId = "1"
                  }
                }
              },
              new CameraModel()
              {
                ProductName = "Lumina 2MP-135mm (PTZ)",
                ProductCode = ProductCodes.LUMINA_2MP_135MM,
                Series = CameraSeries.Lumina,
                CameraModelId = CameraModelIds.LUMINA_2MP_135MM_1_0,
                CameraType = typeof(LiveCamera),
                CameraSdkType = typeof(LegacyV1Sdk),
                CameraDtoType = typeof(Camera),
                DefaultEncoders = new List<MediaSourceEncoder>()
                {
                  new MediaSourceEncoder()
                  {
                    // Lumina 2MP-135mm, the only model with Series Lumina. It uses the same
                    // LegacyV1Sdk encoder pair as the entries above.
                    Uid = Guid.NewGuid(),
                    Name = "Live high quality",
                    AcquisitionParameters = new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media1.sdp"
                      }
                    },
                    StreamId = "2"
                  },
                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Live low quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media2.sdp"
                      }
                    },
                    StreamId = "1"
                  }
                }
              },
              new CameraModel()
              {
                ProductName = "Bullet 2MP-12mm",
                ProductCode = ProductCodes.Bullet_2MP_12MM,
                Series = CameraSeries.BulletSmart,
                CameraModelId = CameraModelIds.BULLET_2MP,
                CameraType = typeof(LiveCamera),
                CameraSdkType = typeof(LegacyV1Sdk),
                CameraDtoType = typeof(Camera),
                DefaultEncoders = new List<MediaSourceEncoder>()
                {
                  new MediaSourceEncoder()
                  {
                    // Bullet 2MP-12mm with Series BulletSmart, which it shares with the next
                    // entry.
                    Uid = Guid.NewGuid(),
                    Name = "Live high quality",
                    AcquisitionParameters = new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media1.sdp"
                      }
                    },
                    StreamId = "2"
                  },
                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Live low quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media2.sdp"
                      }
                    },
                    StreamId = "1"
                  }
                }
              },
              new CameraModel()
              {
                ProductName = "Bullet 5MP-10mm",
                ProductCode = ProductCodes.Bullet_5MP_10MM,
                Series = CameraSeries.BulletSmart,
                CameraModelId = CameraModelIds.BULLET_5MP,
                CameraType = typeof(LiveCamera),
                CameraSdkType = typeof(LegacyV1Sdk),
                CameraDtoType = typeof(Camera),
                DefaultEncoders = new List<MediaSourceEncoder>()
                {
                  new MediaSourceEncoder()
                  {
                    // Bullet 5MP-10mm. It shares Series BulletSmart with Bullet 2MP-12mm and the
                    // same encoder pair.
                    Uid = Guid.NewGuid(),
                    Name = "Live high quality",
                    AcquisitionParameters = new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media1.sdp"
                      }
                    },
                    StreamId = "2"
                  },
                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Live low quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media2.sdp"
                      }
                    },
                    StreamId = "1"
                  }
                }
              },
              new CameraModel()
              {
                ProductName = "Dome 2MP-F3",
                ProductCode = ProductCodes.Dome_2MP_F3,
                Series = CameraSeries.DomeSmart,
                CameraModelId = CameraModelIds.DOME_2MP,
                CameraType = typeof(LiveCamera),
                CameraSdkType = typeof(LegacyV1Sdk),
                CameraDtoType = typeof(Camera),
                DefaultEncoders = new List<MediaSourceEncoder>()
                {
                  new MediaSourceEncoder()
                  {
                    // Dome 2MP-F3, with Series DomeSmart; this is the last LegacyV1Sdk entry.
                    Uid = Guid.NewGuid(),
                    Name = "Live high quality",
                    AcquisitionParameters = new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media1.sdp"
                      }
                    },
                    StreamId = "2"
                  },
                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Live low quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Path = "media2.sdp"
                      }
                    },
                    StreamId = "1"
                  }
                }
              },
              new CameraModel()
              {
                ProductName = "Spark Archive",
                CameraModelId = CameraModelIds.SPARK_ARCHIVE,
                CameraType = typeof(ArchiveCamera),
                CameraSdkType = typeof(GenericSdk),
                CameraDtoType = typeof(SparkArchiveCamera),
                DefaultEncoders = new List<MediaSourceEncoder>()
                {
                  new MediaSourceEncoder()
                  {
                    // Spark Archive sets no ProductCode and no Series, so product-code lookups
                    // skip it and only id lookups reach it. Its six encoders name no path and all
                    // use SparkProtocol. Only the Live high quality and Recorded high quality
                    // encoders set VideoDecodersNumber to 4, and there is no StreamId 0
                    // floating-window encoder.
                    Uid = Guid.NewGuid(),
                    Name = "Live low quality",
                    AcquisitionParameters = new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Protocol = StreamProtocol.SparkProtocol
                      }
                    },
                    StreamId = "2"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Live medium quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Protocol = StreamProtocol.SparkProtocol
                      }
                    },
                    StreamId = "1"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Live high quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      VideoDecodersNumber = 4,
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Protocol = StreamProtocol.SparkProtocol
                      }
                    },
                    StreamId = "3"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Recorded low quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Protocol = StreamProtocol.SparkProtocol
                      }
                    },
                    StreamId = "5"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Recorded high quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      VideoDecodersNumber = 4,
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Protocol = StreamProtocol.SparkProtocol
                      }
                    },
                    StreamId = "4"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Recorded thumbnails",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Protocol = StreamProtocol.SparkProtocol
                      }
                    },
                    StreamId = "6"
                  },
                }
              },
              new CameraModel()
              {
                ProductName = "Sample Device Camera",
                ProductCode = ProductCodes.SPARK_PROTOCOL_SAMPLE_DEVICE,
                CameraModelId = CameraModelIds.SPARK_PROTOCOL_SAMPLE_DEVICE,
                CameraType = typeof(SparkProtocolCamera),
                CameraSdkType = typeof(GenericSdk),
                CameraDtoType = typeof(Spark.DAL.ObjectModel.SparkProtocolCamera),
                DefaultEncoders = new List<MediaSourceEncoder>()
                {
                  new MediaSourceEncoder()
                  {
                    // Sample Device Camera, with six WebCam encoders numbered 1 to 6 in listing
                    // order. Here Live low quality is StreamId 1, whereas in the Norvaren 12000
                    // model it is StreamId 2. The DTO type is written fully qualified from
                    // Spark.DAL.ObjectModel.
                    Uid = Guid.NewGuid(),
                    Name = "Live low quality",
                    AcquisitionParameters = new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Protocol = StreamProtocol.WebCam
                      }
                    },
                    StreamId = "1"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Live medium quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Protocol = StreamProtocol.WebCam
                      }
                    },
                    StreamId = "2"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Live high quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Protocol = StreamProtocol.WebCam
                      }
                    },
                    StreamId = "3"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Recorded low quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Protocol = StreamProtocol.WebCam
                      }
                    },
                    StreamId = "4"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Recorded high quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Protocol = StreamProtocol.WebCam
                      }
                    },
                    StreamId = "5"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Recorded thumbnails",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Protocol = StreamProtocol.WebCam
                      }
                    },
                    StreamId = "6"
                  },
                }
              },
              new CameraModel()
              {
                ProductName = "Generic Camera",
                ProductCode = ProductCodes.SPARK_PROTOCOL_GENERIC,
                CameraModelId = CameraModelIds.SPARK_PROTOCOL_GENERIC,
                CameraType = typeof(SparkProtocolCamera),
                CameraSdkType = typeof(GenericSdk),
                CameraDtoType = typeof(Spark.DAL.ObjectModel.SparkProtocolCamera),
                DefaultEncoders = new List<MediaSourceEncoder>()
                {
                  new MediaSourceEncoder()
                  {
                    // Generic Camera carries the SPARK_PROTOCOL_GENERIC id that the Spark-protocol
                    // lookup falls back to. Its encoders match the sample device's six WebCam
                    // encoders.
                    Uid = Guid.NewGuid(),
                    Name = "Live low quality",
                    AcquisitionParameters = new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Protocol = StreamProtocol.WebCam
                      }
                    },
                    StreamId = "1"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Live medium quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Protocol = StreamProtocol.WebCam
                      }
                    },
                    StreamId = "2"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Live high quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Protocol = StreamProtocol.WebCam
                      }
                    },
                    StreamId = "3"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Recorded low quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Protocol = StreamProtocol.WebCam
                      }
                    },
                    StreamId = "4"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Recorded high quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Protocol = StreamProtocol.WebCam
                      }
                    },
                    StreamId = "5"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Recorded thumbnails",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Protocol = StreamProtocol.WebCam
                      }
                    },
                    StreamId = "6"
                  },
                }
              },
              new CameraModel()
              {
                ProductName = "Microsoft Webcam Camera",
                ProductCode = ProductCodes.SPARK_PROTOCOL_MICROSOFT,
                CameraModelId = CameraModelIds.SPARK_PROTOCOL_MICROSOFT,
                CameraType = typeof(SparkProtocolCamera),
                CameraSdkType = typeof(GenericSdk),
                CameraDtoType = typeof(Spark.DAL.ObjectModel.SparkProtocolCamera),
                DefaultEncoders = new List<MediaSourceEncoder>()
                {
                  new MediaSourceEncoder()
                  {
                    // Microsoft Webcam Camera, matched by product code when a device reports
                    // vendor Microsoft with a blank or (any) model. It has the same six WebCam
                    // encoders as the two entries above.
                    Uid = Guid.NewGuid(),
                    Name = "Live low quality",
                    AcquisitionParameters = new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Protocol = StreamProtocol.WebCam
                      }
                    },
                    StreamId = "1"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Live medium quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Protocol = StreamProtocol.WebCam
                      }
                    },
                    StreamId = "2"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Live high quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Protocol = StreamProtocol.WebCam
                      }
                    },
                    StreamId = "3"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Recorded low quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Protocol = StreamProtocol.WebCam
                      }
                    },
                    StreamId = "4"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Recorded high quality",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Protocol = StreamProtocol.WebCam
                      }
                    },
                    StreamId = "5"
                  },

                  new MediaSourceEncoder()
                  {
                    Uid = Guid.NewGuid(),
                    Name = "Recorded thumbnails",
                    AcquisitionParameters =  new AcquisitionParameters()
                    {
                      MainMediaSourceParameters = new MediaSourceParameters()
                      {
                        Protocol = StreamProtocol.WebCam
                      }
                    },
                    StreamId = "6"
                  },
                }
              }
            }
          }
        }
      };


      // Returned unfiltered. SupportedCamerasRepository and the SupportedCamerasFilter setter are
      // the places that apply the filter to it.
      return sc;
    }
  }
}
