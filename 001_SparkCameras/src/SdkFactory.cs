/*
 * Builds the SDK object for a camera, chosen by the camera's runtime type. The SDK type registered
 * for the camera's model is created by reflection, with a folder path for file-sequence cameras or
 * with the IP and HTTP port for network cameras. If that creation throws, a GenericSdk is built
 * from the same arguments instead.
 */
using System;
using System.Net;

using Spark.DAL.ObjectModel;
using Spark.Sdk.Cameras;
using Spark.Sdk.Cameras.Generic;

namespace Spark.Cameras {
  public class SdkFactory : ISdkFactory {
    private readonly SupportedCameras supportedCameras;

    public SdkFactory() {
      supportedCameras = SupportedCameras.SupportedCamerasRepository;
    }

    public IAtomicSdk Create(BaseCamera camera) {
      // The checks run in order, so the first matching type wins.
      if (camera is SparkBinaryImageFilesSequenceCamera) {
        var sparkBinaryImageFilesSequenceCamera = camera as SparkBinaryImageFilesSequenceCamera;

        try {
          return
            Activator.CreateInstance(supportedCameras.GetCameraModel(camera.CameraModelId).CameraSdkType, sparkBinaryImageFilesSequenceCamera.FolderPath) as
              IAtomicSdk;
        } catch (Exception) {
          return new GenericSdk(sparkBinaryImageFilesSequenceCamera.FolderPath);
        }
      }

      if (camera is SparkImageFilesSequenceCamera) {
        var sparkImageFilesSequenceCamera = camera as SparkImageFilesSequenceCamera;

        try {
          return
            Activator.CreateInstance(supportedCameras.GetCameraModel(camera.CameraModelId).CameraSdkType, sparkImageFilesSequenceCamera.FolderPath) as
              IAtomicSdk;
        } catch (Exception) {
          return new GenericSdk(sparkImageFilesSequenceCamera.FolderPath);
        }
      }

      if (camera is Camera) {
        var networkCamera = camera as Camera;

        IAtomicSdk atomicSdk;

        try {
          atomicSdk =
            Activator.CreateInstance(supportedCameras.GetCameraModel(camera.CameraModelId).CameraSdkType, networkCamera.Ip, networkCamera.HttpPort) as IAtomicSdk;
        } catch (Exception) {
          atomicSdk = new GenericSdk(networkCamera.Ip, networkCamera.HttpPort);
        }

        // Credentials are attached only when the camera requires authentication, and they go to
        // whichever SDK was created, the generic fallback included.
        if (networkCamera.AuthenticationRequired) {
          atomicSdk.Credentials = new NetworkCredential(networkCamera.Username, networkCamera.Password);
        }

        return atomicSdk;
      }

      // Any other camera type gets a parameterless GenericSdk.
      return new GenericSdk();
    }
  }
}
