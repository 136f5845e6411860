/*
 * Models the web-links JSON: WebLinksInfo wraps an array under "weblinksinfo", and each
 * WebLinksData keeps its values once but exposes them twice. Properties ending in Surr carry the
 * JSON names and raise no events, so deserializing fires no change notifications. Their
 * JsonIgnore'd twins serve the UI and raise PropertyChanged. Empty display text is stored and
 * returned as the Setup placeholder, link type travels as the enum name, and selection travels as
 * lowercase "true" or "false".
 */
using EvmeFen.Common.Utility;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using ErrorReport = Garmevo.Interface.ServiceNames;
using Intuit.Dalvevik.Services.Authentication;
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace EvmeFen.WebLinks.Model
{
    public class WebLinksInfo
    {
        [JsonProperty("weblinksinfo")]
        public WebLinksData[] WebLinks { get; set; }
    }

    public class WebLinksData : INotifyPropertyChanged
    {
        private string _url;
        private string _displayText;
        private webLinksType _webLinksType;
        private bool _isSelected;
        private bool _isSetupCompleted;
        /// <summary>
        /// Starts true and is neither serialized nor copied by Clone, so every new or cloned link
        /// begins visible.
        /// </summary>
        private bool _isVisible = true;
        public event PropertyChangedEventHandler PropertyChanged;

        [JsonProperty("url")]
        public string URLSurr
        {
            get { return _url; }
            set
            {
                _url = value;
            }
        }

        [JsonIgnore]
        public string URL
        {
            get { return _url; }
            set
            {
                _url = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("URL"));
            }
        }

        [JsonProperty("displaytext")]
        public string DisplayTextSurr
        {
            get
            {
                // Empty or null text is written to JSON as the placeholder, so null becomes "set
                // up..." rather than an empty value.
                if (String.IsNullOrEmpty(_displayText))
                {
                    return Helper.StringConstants.Setup;
                }
                else
                {
                    return _displayText;
                }
            }
            set
            {

                if (String.IsNullOrEmpty(value))
                {
                    // Also stored as the placeholder, so a link loaded without display text reads
                    // as not set up through DisplayText.
                    _displayText = Helper.StringConstants.Setup;
                }
                else
                {
                    _displayText = value;                    
                }
            }
        }

        [JsonIgnore]
        public string DisplayText
        {
            get
            {
                // Every read recomputes IsSetupCompleted and raises its change event: first false,
                // then true for real text. "My shop" gives true, and the placeholder gives false.
                IsSetupCompleted = false;
                if (!String.IsNullOrEmpty(_displayText) && _displayText != Helper.StringConstants.Setup)
                {
                    IsSetupCompleted = true;
                }

                if (String.IsNullOrEmpty(_displayText))
                {
                    return Helper.StringConstants.Setup;
                }
                else
                {
                    return _displayText;
                }
            }
            set
            {
                // Here any non-empty value counts as complete, the placeholder text included; the
                // next read of DisplayText sets the flag back to false for it.
                IsSetupCompleted = false;
                if (String.IsNullOrEmpty(value))
                {
                    _displayText = Helper.StringConstants.Setup;
                }
                else
                {
                    _displayText = value;
                    IsSetupCompleted = true;
                }

                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DisplayText"));
            }
        }

        [JsonIgnore]
        public webLinksType WebLinksType
        {
            get { return _webLinksType; }
            set
            {
                _webLinksType = value;
            }
        }

        [JsonIgnore]
        public string WebLinksTypeSurr
        {
            get
            {
                // Read-only and not serialized; the text comes from GetDescription on the stored
                // type.
                return _webLinksType.GetDescription();
            }
        }

        [JsonProperty("linktype")]
        public string WebLinksTypeEnumValue
        {
            get
            {
                return _webLinksType.ToString();
            }
            set
            {
                try
                {
                    // Parsing ignores case; a null or unknown name throws, is logged, and leaves
                    // the previous type in place.
                    _webLinksType = (webLinksType)Enum.Parse(typeof(webLinksType), value, true);
                }
                catch (Exception ex)
                {
                    IoC.Resolve<IErrorReport>(ErrorReport.IErrorReport).LogData("WebLinksData::WebLinksTypeEnumValue.set - " + ex.Message, logType.eError);
                }
            }
        }

        [JsonIgnore]
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsSelected"));
            }
        }

        [JsonProperty("isselected")]
        public string IsSelectedSurr
        {
            get
            {
                string isSelected = string.Empty;
                try
                {
                    // Convert gives "True" or "False", lowered here so the JSON holds "true" or
                    // "false".
                    isSelected = Convert.ToString(_isSelected).ToLower();
                }
                catch (Exception ex)
                {
                    IoC.Resolve<IErrorReport>(ErrorReport.IErrorReport).LogData("WebLinksData::IsSelectedSurr.get - " + ex.Message, logType.eError);
                }
                return isSelected;
            }
            set
            {
                try
                {
                    // Accepts "true" or "false" in any case and treats null as false; other text
                    // throws, is logged, and keeps the old value.
                    _isSelected = Convert.ToBoolean(value);
                }
                catch (Exception ex)
                {
                    IoC.Resolve<IErrorReport>(ErrorReport.IErrorReport).LogData("WebLinksData::IsSelectedSurr.set - " + ex.Message, logType.eError);
                }
            }
        }

        [JsonIgnore]
        public bool IsSetupCompleted
        {
            get { return _isSetupCompleted; }
            set
            {
                _isSetupCompleted = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsSetupCompleted"));
            }
        }

        [JsonIgnore]
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsVisible"));
            }
        }

        public WebLinksData Clone()
        {
            // Copies the private fields directly, so no setter logic runs, no events fire, and the
            // display text is copied as stored; IsVisible and event subscribers are not carried
            // over.
            return new WebLinksData
            {
                _displayText = this._displayText,
                _isSelected = this._isSelected,
                _isSetupCompleted = this._isSetupCompleted,
                _url = this._url,
                _webLinksType = this._webLinksType
            };
        }

    }
}
