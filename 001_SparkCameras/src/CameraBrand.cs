/*
 * Holds a brand's identifier, name and list of models, starting from an empty Guid, an empty name
 * and an empty list.
 */
using System;
using System.Collections.Generic;

namespace Spark.Cameras
{
    public class CameraBrand
    {
        public CameraBrand()
        {
            this.CameraBrandId = Guid.Empty;
            this.Name = string.Empty;

            this.Models = new List<CameraModel>();
        }

        public Guid CameraBrandId { get; set; }

        public string Name { get; set; }

        public List<CameraModel> Models { get; set; }
    }
}
