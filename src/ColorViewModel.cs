/*
 * Wraps one color string so several level styles can bind to it and share it; setting Value raises
 * a "Value" change notification only when the new string differs.
 */
using CommonUtilities;

namespace Forguncy.CustomMenu
{
    public class ColorViewModel : PropertyChangedObjectBase
    {
        private string _value;

        public ColorViewModel()
        { 
        
        }

        public ColorViewModel(string value)
        {
            _value = value;
        }

        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                if (_value != value)
                {
                    _value = value;
                    this.OnPropertyChanged("Value");
                }
            }
        }


    }
}
