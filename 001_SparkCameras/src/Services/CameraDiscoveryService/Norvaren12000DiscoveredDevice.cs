/*
 * Describes one Norvaren 12000 camera. It presets the vendor, model name and model number, adds a
 * secondary MAC address, and derives a secondary IP address from the inherited address list.
 * Equality compares values: == checks the address list, the MAC addresses and the descriptive
 * fields, != negates it, and Equals defers to == only when both objects have the same runtime
 * type. The hash combines the base hash with the derived secondary IP address.
 */
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using Spark.Utils;
using Spark.Utils.Extensions;
using Topics.Radical.Linq;

namespace Spark.Cameras.Services.CameraDiscoveryService
{
    /// <summary>
    /// Represents a Norvaren 12000 camera device.
    /// </summary>
    public class Norvaren12000DiscoveredDevice : DiscoveredDevice
    {
        #region Constructor(s)

        /// <summary>
        /// Initializes a new instance of the <see cref="Norvaren12000DiscoveredDevice"/> class.
        /// </summary>
        public Norvaren12000DiscoveredDevice()
        {
            // These identity values are fixed here, while discovered fields such as addresses and
            // serial number keep their inherited defaults until set.
            VendorName = "SPARK";
            ModelName = "Norvaren 12000";
            ModelNumber = "SR-C-U56600-S";
            // PhysicalAddress.None, rather than null, marks that no second card address is known.
            SecondaryMacAddress = PhysicalAddress.None;
        }

        #endregion

        #region Property(ies)

        /// <summary>
        /// Gets the secondary IP address of this Norvaren 12000 camera device.
        /// A non-link-local IP address which is different from the primary IP address.
        /// The secondary IP address is taken from the set of known IP addresses in <see cref="DiscoveredDevice.IpAddresses"/>.
        /// </summary>
        public IPAddress SecondaryIpAddress
        {
            get
            {
                // Takes the first address in list order that IsIpv4LinkLocal does not flag and
                // that differs from PrimaryIpAddress. For example, with IpAddresses {A, B, C},
                // where A is primary and B is flagged, the result is C.
                var secondaryIpAddress =
                    IpAddresses.FirstOrDefault(
                        a => !a.IsIpv4LinkLocal() && !(a.Equals(PrimaryIpAddress)));
                if (secondaryIpAddress == null)
                {
                    // IPAddress.None is returned instead of null, so callers can compare the
                    // result without a null check.
                    return IPAddress.None;
                }
                return secondaryIpAddress;
            }
        }

        /// <summary>
        /// Gets or sets the MAC address of the second network card of this Norvaren 12000 camera device.
        /// </summary>
        public PhysicalAddress SecondaryMacAddress { get; set; }

        #endregion

        #region Method(s)

        /// <summary>
        /// Determines whether the specified <see cref="Norvaren12000DiscoveredDevice"/> are equal.
        /// </summary>
        /// <param name="a">Instance <paramref name="a"/> to compare with instance <paramref name="b"/>.</param>
        /// <param name="b">Instance <paramref name="b"/> to compare with instance <paramref name="a"/>.</param>
        /// <returns><c>true</c> if instance <paramref name="a"/> is equal to instance <paramref name="b"/>; otherwise, <c>false</c>.</returns>
        public static bool operator ==(Norvaren12000DiscoveredDevice a, Norvaren12000DiscoveredDevice b)
        {
            // Covers both the same-instance case and the both-null case before any member is read.
            if (ReferenceEquals(a, b))
            {
                // (a) and (b) refer to the same object (or both a and b are null)
                return true;
            }

            // The casts to object keep these null tests from calling this operator recursively.
            if (((object)a == null) || ((object)b == null))
            {
                // Exactly one of (a) and (b) is null, since they are not ReferenceEquals
                return false;
            }

            // The address test runs both ways: it holds when every address of a, compared with
            // IPAddressComparer, also appears in b and every address of b also appears in a, so
            // {X} against {X, Y} fails in either order. The static Equals used for the secondary
            // MAC accepts null on either side.
            return
                a.IpAddresses.Except(b.IpAddresses, new IPAddressComparer()).None() &&
                b.IpAddresses.Except(a.IpAddresses, new IPAddressComparer()).None() &&
                a.MacAddress.Equals(b.MacAddress) &&
                a.VendorName == b.VendorName &&
                a.ModelName == b.ModelName &&
                a.ModelNumber == b.ModelNumber &&
                a.FriendlyName == b.FriendlyName &&
                a.PresentationUrl == b.PresentationUrl &&
                a.ProductCode == b.ProductCode &&
                a.SerialNumber == b.SerialNumber &&
                Equals(a.SecondaryMacAddress, b.SecondaryMacAddress);
        }

        /// <summary>
        /// Determines whether the specified <see cref="Norvaren12000DiscoveredDevice"/> are different.
        /// </summary>
        /// <param name="a">Instance <paramref name="a"/> to compare with instance <paramref name="b"/>.</param>
        /// <param name="b">Instance <paramref name="b"/> to compare with instance <paramref name="a"/>.</param>
        /// <returns><c>true</c> if instance <paramref name="a"/> is different from instance <paramref name="b"/>; otherwise, <c>false</c>.</returns>
        public static bool operator !=(Norvaren12000DiscoveredDevice a, Norvaren12000DiscoveredDevice b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Determines whether this <see cref="Norvaren12000DiscoveredDevice"/> is equal to the specified object.
        /// </summary>
        /// <param name="obj">The object to compare with this instance.</param>
        /// <returns><c>true</c> if the specified object is equal to this instance; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            // If the cast is not possible or if it fails, obj == null will be true.
            var that = obj as Norvaren12000DiscoveredDevice;

            // The exact type check keeps an instance of a derived class from comparing equal to a
            // plain Norvaren12000DiscoveredDevice, even when every field matches.
            if (((object)that == null) || (GetType() != obj.GetType()))
            {
                return false;
            }

            // Both operands are typed as Norvaren12000DiscoveredDevice, so this calls the overloaded
            // operator above and not a reference comparison.
            return this == that;
        }

        /// <summary>
        /// Returns a hash code for this <see cref="Norvaren12000DiscoveredDevice"/>.
        /// </summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // The hash is built from the base hash and the derived SecondaryIpAddress, which is
            // recomputed from IpAddresses on every call.
            return HashCodeHelper.GetHashCode(
                base.GetHashCode(),
                SecondaryIpAddress);
        }

        #endregion
    }
}
