/*
 * Holds one web link entry that is both serialized to JSON and bound to a view through
 * PropertyChanged. Each stored value has a JSON-facing property that reads and writes the field
 * without raising change events, and a [JsonIgnore] property that the view uses and that raises
 * PropertyChanged. Empty display text falls back to StringConstants.Setup, and IsSetupCompleted is
 * derived from that text. Failures in the string-backed properties are logged through the
 * IoC-resolved error report and leave the field unchanged.
 */
using Newtonsoft.Json;
using EvmeFen.Common.Utility;
using EvmeFen.WebLinks.Helper;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using System;
using System.ComponentModel;

namespace EvmeFen.WebLinks.Model
{
    public class WebLinksData : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts true; neither serialized nor copied by Clone.
        /// </summary>
        private bool _isVisible = true;
        private string _url;
        private string _displayText;
        private webLinksType _webLinksType;
        private bool _isSelected;
        private bool _isSetupCompleted;

        /// <summary>
        /// Used by the JSON serializer; writes _url without raising PropertyChanged, so bound views
        /// are not told of a deserialized value.
        /// </summary>
        [JsonProperty("url")]
        public string URLSurr
        {
            get => _url;
            set => _url = value;
        }

        [JsonIgnore]
        public string URL
        {
            get => _url;
            set
            {
                _url = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("URL"));
            }
        }

        /// <summary>
        /// Null or empty text is stored as StringConstants.Setup, so a link read from JSON without
        /// text shows the setup prompt.
        /// </summary>
        [JsonProperty("displaytext")]
        public string DisplayTextSurr
        {
            get => string.IsNullOrEmpty(_displayText) ? StringConstants.Setup : _displayText;
            set
            {
                if (string.IsNullOrEmpty(value))
                    _displayText = StringConstants.Setup;
                else
                    _displayText = value;
            }
        }

        [JsonIgnore]
        public string DisplayText
        {
            // Every read recomputes IsSetupCompleted and raises its change event: null text
            // returns Setup with false, while "Bank" returns "Bank" with true.
            get
            {
                this.IsSetupCompleted = false;
                if (!string.IsNullOrEmpty(_displayText) && _displayText != StringConstants.Setup)
                    this.IsSetupCompleted = true;

                return string.IsNullOrEmpty(_displayText) ? StringConstants.Setup : _displayText;
            }
            set
            {
                // Reset first so that an empty value leaves setup incomplete.
                this.IsSetupCompleted = false;
                if (string.IsNullOrEmpty(value))
                {
                    _displayText = StringConstants.Setup;
                }
                else
                {
                    _displayText = value;
                    this.IsSetupCompleted = true;
                }
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DisplayText"));
            }
        }

        [JsonIgnore]
        public webLinksType WebLinksType
        {
            get => _webLinksType;
            set => _webLinksType = value;
        }

        /// <summary>
        /// Read-only, human-readable form of the type from GetDescription; not serialized.
        /// </summary>
        [JsonIgnore]
        public string WebLinksTypeSurr
        {
            get => this._webLinksType.GetDescription();
        }

        /// <summary>
        /// Serialized as the enum member name, and parsing ignores case; null or unknown names
        /// throw inside Enum.Parse, are logged, and keep the previous type.
        /// </summary>
        [JsonProperty("linktype")]
        public string WebLinksTypeEnumValue
        {
            get => this._webLinksType.ToString();
            set
            {
                try
                {
                    _webLinksType = (webLinksType)Enum.Parse(typeof(webLinksType), value, true);
                }
                catch (Exception ex)
                {
                    IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("WebLinksData::WebLinksTypeEnumValue.set - " + ex.Message, logType.FILE);
                }
            }
        }

        [JsonIgnore]
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsSelected"));
            }
        }

        /// <summary>
        /// Serialized as lowercase "true" or "false".
        /// </summary>
        [JsonProperty("isselected")]
        public string IsSelectedSurr
        {
            get
            {
                string result = string.Empty;
                try
                {
                    result = Convert.ToString(_isSelected).ToLower();
                }
                catch (Exception ex)
                {
                    IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("WebLinksData::IsSelectedSurr.get - " + ex.Message, logType.FILE);
                }
                return result;
            }
            set
            {
                try
                {
                    // Convert.ToBoolean accepts "true" or "false" in any case and turns null into
                    // false; other text throws, is logged, and the old selection stays.
                    _isSelected = Convert.ToBoolean(value);
                }
                catch (Exception ex)
                {
                    IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("WebLinksData::IsSelectedSurr.set - " + ex.Message, logType.FILE);
                }
            }
        }

        [JsonIgnore]
        public bool IsSetupCompleted
        {
            get
            {
                return _isSetupCompleted;
            }
            set
            {
                _isSetupCompleted = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsSetupCompleted"));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        [JsonIgnore]
        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                _isVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsVisible"));
            }
        }

        /// <summary>
        /// Copies the backing fields directly, so no PropertyChanged fires; IsVisible and event
        /// subscribers are not copied, so the clone starts visible with no listeners.
        /// </summary>
        public WebLinksData Clone()
        {
            WebLinksData webLinksData = new WebLinksData();
            webLinksData._displayText = this._displayText;
            webLinksData._isSelected = this._isSelected;
            webLinksData._isSetupCompleted = this._isSetupCompleted;
            webLinksData._url = this._url;
            webLinksData._webLinksType = this._webLinksType;
            return webLinksData;
        }
    }
}
