/*
 * Holds one name, phone number and postal address as plain strings; TenantInfo keeps three of
 * these for the property, sender and receiver.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Newtonsoft.Json;
namespace EvmeFen.RentReceipt.Model
{
    public class Address
    {
        public string Name { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Street { get; set; }
        public string ZipCode { get; set; }
        public string PhoneNumber { get; set; }
    }
}
