/*
 * Base for one saved login: peer identity, address, user name and a password kept only in
 * encrypted form. The Password property encrypts on set and decrypts on get through a per-instance
 * AesCryptoService, and XML serialization stores only EncryptedPassword. Subclasses supply Clone,
 * which CommonSettings.Assign uses to copy saved logins.
 */
using System;
using Spark.Utils.CryptoService;
using System.Text;
using System.Xml.Serialization;

namespace Spark.DAL
{
    /// <summary>
    /// Abstract class to store login parameters to instantiate an implementor of 
    /// <see cref="ICanBeResolvedByLoginParametersResolver"/> instance.
    /// Immplementation of this abastract class shoild contains to login params settings
    /// to instatiate a <see cref="ICanBeResolvedByLoginParametersResolver"/>
    /// type.
    /// </summary>
    public abstract class LoginParameters : ICloneable
    {
        #region fields

        protected ISimmetricCryptoService cryptoService;

        #endregion 

        #region constructor
        
        public LoginParameters()
        {
            // The crypto service is created before the defaults below, because assigning Password
            // already calls it.
            this.cryptoService = new AesCryptoService();

            Id = Guid.Empty;
            ProductName = string.Empty;
            Address = string.Empty;
            Username = string.Empty;
            // This goes through the Password setter, so it runs the encryption path and sets
            // EncryptedPassword.
            Password = string.Empty;
            AuthenticationType = string.Empty;
        }

        #endregion
        
        // Represents the identifier of a peer.
        public Guid Id
        {
            get; set;
        }

        // Represents the product name of a peer.
        public string ProductName
        {
            get; set;
        }

        // Represents the login address of a peer.
        public string Address
        {
            get; set;
        }

        // Represents the username to login to a peer.
        public string Username
        {
            get; set;
        }

        // Represents the password to login to a peer.
        [XmlIgnore]
        public string Password
        {
            get
            {
                // The password is decrypted on every read and no plain value is cached, so each
                // access costs one decryption.
                return this.DecryptPassword(this.EncryptedPassword);
            }
            set
            {
                this.EncryptedPassword = this.EncryptPassword(value);
            }
        }
        /// <summary>
        /// The only password form written to XML. Setting it directly bypasses encryption, so it
        /// must already hold text produced by EncryptPassword.
        /// </summary>
        public string EncryptedPassword { get; set; }

        // Represents any further authentication type provided by the implementation.
        public string AuthenticationType
        {
            get; set;
        }

        /// <summary>
        /// Clone this instance of <see cref="LoginParameters"/>.
        /// </summary>
        /// <returns></returns>
        abstract public Object Clone();

        private string EncryptPassword(string plainPassword)
        {
            // The two encodings are passed to DecryptPassword in the reverse order, and changing
            // either pairing breaks reading passwords that are already saved.
            return this.cryptoService.Encrypt(plainPassword, Encoding.Unicode, Encoding.UTF8);
        }

        private string DecryptPassword(string encryptedPassword)
        {
            return this.cryptoService.Decrypt(encryptedPassword, Encoding.UTF8, Encoding.Unicode);
        }


    }
}
