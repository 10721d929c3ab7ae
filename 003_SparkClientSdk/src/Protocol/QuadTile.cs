/*
 * Exposes a tile's spans, position index and content id as typed properties: each getter reads the
 * named element's text through the base class and converts it, and each setter converts the value
 * back to text before storing it.
 */
namespace Spark.Client.Sdk.Protocol
{
   using System;

   using Spark.Client.Sdk.Attributes;
   using Spark.Client.Sdk.Extensions;
   using Spark.Protocol.Interop.Common;

   [ElementName("quadtile")]
   internal class QuadTile : ComplexElement, IQuadTile
   {
      public QuadTile()
      {
      }


      /// <summary>
      /// Hands the resource and protocol element straight to the base class and adds no state of
      /// its own.
      /// </summary>
      public QuadTile(Resource resource, Element protocolElement) : base(resource, protocolElement)
      {
      }



      [ElementName("columnspan")]
      public ushort ColumnSpan
      {
         get
         {
            // When no span is stored, the tile is taken to cover one column.
            return GetElementValue(() => ColumnSpan, "1").ToSdkUInt16();
         }

         set
         {
            SetElementValue(() => ColumnSpan, value.ToSdkString());
         }
      }

      [ElementName("content")]
      public Guid ContentUid
      {
         get
         {
            return GetElementValue(() => ContentUid, string.Empty).ToSdkGuid();
         }

         set
         {
            SetElementValue(() => ContentUid, value.ToSdkString());
         }
      }

      [ElementName("index")]
      public ushort Index
      {
         get
         {
            // When no index is stored, it reads as 0, so every such tile reports the first
            // position.
            return GetElementValue(() => Index, "0").ToSdkUInt16();
         }

         set
         {
            SetElementValue(() => Index, value.ToSdkString());
         }
      }

      [ElementName("rowspan")]
      public ushort RowSpan
      {
         get
         {
            // As with columns, when no span is stored, the tile covers one row.
            return GetElementValue(() => RowSpan, "1").ToSdkUInt16();
         }

         set
         {
            SetElementValue(() => RowSpan, value.ToSdkString());
         }
      }
   }
}
