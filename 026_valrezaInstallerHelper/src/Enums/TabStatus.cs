/*
 * Records a move between installer steps: an optional source step and a validated target step.
 * Every real change of the target is written to the debug log.
 */
using System.ComponentModel;
using valreza.Installer.Interfaces.Enums;
using log4net;

namespace valreza.Installer.Helper.Enums
{
    public class TabStatus
    {
        private static readonly ILog Log = LogManager.GetLogger("TabStatus");

        public EnumStep? FromStep { get; set; }

        private EnumStep _toStep;
        /// <summary>
        /// The setter throws InvalidEnumArgumentException for values outside EnumStep, such as a
        /// stray integer cast. Setting the current value again returns early, so only actual
        /// changes get logged.
        /// </summary>
        public EnumStep ToStep
        {
            get => _toStep;
            set
            {
                if (!System.Enum.IsDefined(typeof(EnumStep), value))
                    throw new InvalidEnumArgumentException(nameof(value), (int)value, typeof(EnumStep));
                if (_toStep == value) return;
                Log.Debug($"Change Tabstatus: {_toStep} to {value} (FromStep:{FromStep})");
                _toStep = value;
            }
        }
    }
}
