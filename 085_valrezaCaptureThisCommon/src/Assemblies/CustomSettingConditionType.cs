/*
 * Wraps a Type and reads its display texts from the CustomSettingConditionAttribute on that type,
 * inherited attributes included. Description and Tooltip each look the attribute up on first read,
 * cache the text they find in a field, and return a fixed fallback message when nothing usable is
 * found. A setter can override either text. ToString returns Description, so a list of these
 * objects shows the attribute's Text.
 */
using System;
using valreza.CaptureThis.Common.CaptureIntelligence;

namespace valreza.CaptureThis.Common.Assemblies
{
    public class CustomSettingConditionType
    {
        private string _tooltip;
        private string _description;
        private Type type;

        /// <summary>
        /// A null type is rejected only here; the Type setter accepts null, and the getters then
        /// skip the lookup and return the fallback message.
        /// </summary>
        public CustomSettingConditionType(Type type)
        {
            if (type == null)
                throw new ArgumentNullException("type");
            this.type = type;
        }

        public override string ToString()
        {
            return Description;
        }        
        /// <summary>
        /// Der Tooltip das Conditiontypes.
        /// </summary>
        public string Tooltip
        {
            get
            {
                // A blank cached value (null, empty or whitespace) starts a new reflection lookup,
                // so setting Tooltip to a blank string brings back the attribute text. Only the
                // first CustomSettingConditionAttribute found is used.
                if ( String.IsNullOrWhiteSpace( _tooltip) )
                {
                    if ( null != type )
                    {
                        object[] attributes = type.GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
                        if (attributes.Length > 0)
                        {
                            foreach (object attrib in attributes)
                            {
                                CustomSettingConditionAttribute attribute = attrib as CustomSettingConditionAttribute;
                                if (attribute != null)
                                {
                                    _tooltip = attribute.Tooltip;
                                    break;
                                }
                            }
                        }
                    }
                    // The fallback message is returned but not cached, so a type without the
                    // attribute, or with a blank Tooltip, is looked up again on every read.
                    if(String.IsNullOrWhiteSpace(_tooltip))
                        return "CustomSettingConditionAttribute nicht gesetzt";
                }
                return _tooltip;
            }
            set
            {
                _tooltip = value;
            }
        }
        /// <summary>
        /// Die Beschreibung des Conditiontypes.
        /// </summary>
        public string Description
        {
            get
            {
                // Same lookup and caching as Tooltip, but takes the attribute's Text.
                if (String.IsNullOrWhiteSpace(_description))
                {
                    if (null != type)
                    {
                        object[] attributes = type.GetCustomAttributes(typeof(CustomSettingConditionAttribute), true);
                        if (attributes.Length > 0)
                        {
                            foreach (object attrib in attributes)
                            {
                                CustomSettingConditionAttribute attribute = attrib as CustomSettingConditionAttribute;
                                if (attribute != null)
                                {
                                    _description = attribute.Text;
                                    break;
                                }
                            }
                        }
                    }
                    if (String.IsNullOrWhiteSpace(_description))
                        return "CustomSettingConditionAttribute nicht gesetzt";
                }
                return _description;
            }
            set
            {
                _description = value;
            }
        }
        /// <summary>
        /// Der hinterlegte Type.
        /// </summary>
        public Type Type
        {
            get
            {
                return type;
            }
            // The cached Tooltip and Description are not cleared here, so texts already read from
            // the previous type stay in place.
            set
            {
                type = value;
            }
        }
    }
}
