/*
 * Converts a ClickCommandSetting to editable fields and back. Assigning Model wraps each of the
 * three targets in a FormulaCell with a fixed property name and clones every command. Edits
 * therefore change only the copies until Model is read again. Each read of Model builds a new
 * setting from the cells' current values and the command list. Assigning null is ignored and keeps
 * the current fields.
 */
using System.Collections.Generic;
using System.Linq;

namespace Forguncy.CustomMenu.Controls
{
    public class ClickCommandViewModel: CommonUtilities.PropertyChangedObjectBase
    {

        public ClickCommandSetting Model
        {
            get
            {
                // A null formula cell yields a null target. CommandList is passed by reference,
                // not cloned, so the returned setting shares the view model's list.
                return new ClickCommandSetting()
                {
                    ValueTo = ValueTo?.Value,
                    NameTo = NameTo?.Value,
                    LevelTo = LevelTo?.Value,
                    CommandList = CommandList
                };
            }
            set
            {
                if (value == null)
                {
                    return;
                }

                ValueTo = new FormulaCell(value.ValueTo, "valueToFormulaText");
                NameTo = new FormulaCell(value.NameTo, "nameToFormulaText");
                LevelTo = new FormulaCell(value.LevelTo, "levelToFormulaText");
                // Cloning each command keeps edits made in the command window from altering the
                // commands of the setting that was passed in.
                CommandList = value.CommandList.Select(cmd => cmd.Clone()).ToList();
            }
        }
        private FormulaCell _valueTo;
        private FormulaCell _nameTo;
        private FormulaCell _levelTo;

        public FormulaCell ValueTo
        {
            get => _valueTo;
            set
            {
                if (_valueTo != value)
                {
                    _valueTo = value;
                    OnPropertyChanged("ValueTo");
                }
            }
        }

        public FormulaCell NameTo
        {
            get => _nameTo;
            set
            {
                if (_nameTo != value)
                {
                    _nameTo = value;
                    OnPropertyChanged("NameTo");
                }
            }
        }

        public FormulaCell LevelTo
        {
            get => _levelTo;
            set
            {
                if (_levelTo != value)
                {
                    _levelTo = value;
                    OnPropertyChanged("LevelTo");
                }
            }
        }

        /// <summary>
        /// Unlike the formula properties, replacing this list raises no change notification.
        /// </summary>
        public List<GrapeCity.Forguncy.Commands.Command> CommandList { get; set; } =
            new List<GrapeCity.Forguncy.Commands.Command>();
    }

    /// <summary>
    /// Pairs one formula value with the fixed name that identifies which target it edits.
    /// </summary>
    public class FormulaCell : CommonUtilities.PropertyChangedObjectBase
    {
        public FormulaCell(object value, string propertyName)
        {
            Value = value;
            PropertyName = propertyName;
        }

        private object _value;

        public object Value
        {
            get => _value;
            set
            {
                // Comparing object operands with != checks references, so assigning an equal but
                // separately boxed value still raises a notification.
                if (_value != value)
                {
                    _value = value;
                    OnPropertyChanged("Value");
                }
            }
        }

        public string PropertyName { get; }

    }
}
