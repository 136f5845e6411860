/*
 * Describes a signature as either an image source or text in a named font, with an integer QID;
 * the UseImage and UseText flags choose which.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System;
using Newtonsoft.Json;

namespace EvmeFen.RentReceipt.Model
{
    [Serializable]
    public class Signature
    {
        public bool UseImage { get; set; }
        public bool UseText { get; set; }
        public string SignImagePath { get; set; }
        public string SignatureText { get; set; }
        public string FontName { get; set; }
        public string FileExtension { get; set; }
        public string CloudLocation { get; set; }
        public int QID { get; set; }
        /// <summary>
        /// AddToDB and Update carry [JsonIgnore], so Json.NET leaves them out of the serialized
        /// JSON.
        /// </summary>
        [JsonIgnore]
        public bool AddToDB { get; set; }
        [JsonIgnore]
        public bool Update { get; set; }
    }
}
