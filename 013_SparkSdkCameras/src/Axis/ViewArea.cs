/*
 * Identifies a view area by an integer id, with rotation 0 and no mirroring by default; the string
 * constructor turns one-based id text into a zero-based id.
 */
using Spark.Sdk.Cameras.VirtualPtz;
using System;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;

namespace Spark.Sdk.Cameras.Axis
{
  internal class ViewArea
  {
    public ViewArea(int id)
    {
      Rotation = 0;
      Mirror = false;

      Id = id;
    }

    public ViewArea()
      :
      this(0)
    {
    }

    public ViewArea(string id)
      :
      this(ViewAreaId(id))
    {
    }

    public int Id
    {
      get;
      set;
    }

    public int Rotation
    {
      get;
      set;
    }

    public bool Mirror
    {
      get;
      set;
    }

    /// <summary>
    /// For example, "1" gives 0 and "3" gives 2; non-numeric text throws FormatException, and null
    /// converts to 0 and so gives -1.
    /// </summary>
    public static int ViewAreaId(string id) {
      return Convert.ToInt32(id)-1;
    }
  }
}
