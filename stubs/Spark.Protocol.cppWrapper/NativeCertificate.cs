// Stand-in for the native Spark protocol stack: a certificate file (X.509) opened, compared and saved.
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace Spark.Protocol.cppWrapper
{
    public sealed class NativeCertificate
    {
        private readonly X509Certificate2 m_certificate;
        public readonly string Filename;
        public bool IsOpen;

        public NativeCertificate(string filename)
        {
            Filename = filename;
            m_certificate = new X509Certificate2(File.ReadAllBytes(filename));
            IsOpen = true;
        }

        public string Name { get { return m_certificate.GetNameInfo(X509NameType.SimpleName, false); } }
        public string Metadata { get { return m_certificate.Subject; } }
        public bool KeysEqual(NativeCertificate other) { return m_certificate.GetPublicKeyString() == other.m_certificate.GetPublicKeyString(); }
        public bool Equal(NativeCertificate other) { return m_certificate.Thumbprint == other.m_certificate.Thumbprint; }

        public bool Save()
        {
            try { File.WriteAllBytes(Filename, m_certificate.RawData); return true; }
            catch (IOException) { return false; }
            catch (UnauthorizedAccessException) { return false; }
        }
    }
}
