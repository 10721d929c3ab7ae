/*
 * Describes one file part of a multipart upload, whose content comes from either Stream or
 * FilePath.
 */
using System.IO;

namespace Spark.Sdk.Cameras {
    internal class FormFile {
        public string Name { get; set; }
        public string ContentType { get; set; }
        public string FilePath { get; set; }
        public Stream Stream { get; set; }

        public FormFile() { }
    }
}
