/*
 * Models an account with login data, contact fields, a lock flag and a Group, and carries
 * DataAnnotations limits that a validator reads. The constructor fills every string but
 * PasswordQuestion with empty text, gives a new UserId and three password attempts, and creates a
 * fresh Group. Equality is by value: operator == compares the login and account fields, Equals
 * routes through it for objects of exactly the same type, and GetHashCode mixes a subset of those
 * fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using System.Xml.XPath;
using Spark.Interop.MediaData;
using Spark.Utils;
using Spark.Utils.Extensions;

namespace Spark.DAL.ObjectModel
{
    public class User : IValidatableObject
    {
        public User ()
        {
            IsBuiltIn = false;
            UserId = Guid.NewGuid();
            Address           = string.Empty;
            Comment           = string.Empty;
            Company           = string.Empty;
            Data              = null;
            FullName          = string.Empty;
            ImageUri          = string.Empty;
            IsLockedOut       = false;
            Password          = string.Empty;
            ConfirmPassword = string.Empty;
            PasswordAnswer    = string.Empty;
            PasswordAttemptsCount = 3;
            Phone             = string.Empty;
            SkypeContact      = string.Empty;
            UserName          = string.Empty;
            Group = new Group();
        }

        /// <summary>
        /// Required on a Guid, int or bool always passes, since a value type is never null;
        /// Guid.Empty also satisfies it.
        /// </summary>
        [Required]
        public Guid UserId { get; set; }

        /// <summary>
        /// Required rejects empty or whitespace strings by default, so a new User, whose UserName,
        /// Password and ConfirmPassword start empty, fails validation until they are set.
        /// </summary>
        [Required]
        [StringLength(50)]
        public string UserName { get; set; }

        [Required]
        [StringLength(20)]
        public string Password { get; set; }

        [Required]
        [StringLength(20)]
        public string ConfirmPassword { get; set; }

        [Required]
        public int PasswordFormat { get; set; }

        [Required]
        public bool IsLockedOut { get; set; }

        [StringLength(255)]
        public string PasswordQuestion { get; set; }

        [StringLength(255)]
        public string PasswordAnswer { get; set; }

        public string Address { get; set; }

        public string Phone { get; set; }

        public string SkypeContact { get; set; }

        public string ImageUri { get; set; }

        public string FullName { get; set; }

        public string Company { get; set; }

        public string Comment { get; set; }

        public byte[] Data { get; set; }

        public bool IsBuiltIn { get; set; }

        public int PasswordAttemptsCount { get; set; }

        public Group Group { get; set; }

        #region Implementation of IValidatableObject

        /// <summary>
        /// Returns an empty list, so any validation failures come only from the property
        /// attributes.
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            var results = new List<ValidationResult>();

             return results;
        }
        #endregion

        #region Overloads of operator ==
        /// <summary>
        /// Compares the login fields plus Comment, IsBuiltIn, IsLockedOut and Data; Address, Phone,
        /// SkypeContact, ImageUri, FullName, Company, ConfirmPassword and Group are not compared.
        /// </summary>
        public static bool operator ==(User a, User b)
        {
            // If both are null, or both are same instance, return true.
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            // Data is a byte array, so == here compares array references: equal bytes held in two
            // separate arrays make the users unequal.
            return a.Comment == b.Comment &&
                   a.Data == b.Data &&
                   a.IsBuiltIn == b.IsBuiltIn &&
                   a.IsLockedOut == b.IsLockedOut &&
                   a.Password == b.Password &&
                   a.PasswordAnswer == b.PasswordAnswer &&
                   a.PasswordAttemptsCount == b.PasswordAttemptsCount &&
                   a.PasswordFormat == b.PasswordFormat &&
                   a.PasswordQuestion == b.PasswordQuestion &&
                   a.UserId == b.UserId &&
                   a.UserName == b.UserName;
        }

        public static bool operator !=(User a, User b)
        {
            return !(a == b);
        }
        #endregion

        #region Overrides

        public override bool Equals(object obj)
        {
            // Because the runtime types must match exactly, an instance of a User subclass never
            // equals a plain User, even when every compared field matches.
            if (obj == null || GetType() != obj.GetType()) 
                return false;

            var p = (User) obj;
            return this == p;
        }

        public override int GetHashCode()
        {
            // Uses only fields that == also compares, so two users equal under == give the same
            // hash.
            return HashCodeHelper.GetHashCode(Comment, Data, IsBuiltIn, IsLockedOut, UserId, UserName);
        }
        #endregion
    }
}
